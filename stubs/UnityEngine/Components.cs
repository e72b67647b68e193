// Stand-in for Unity's Light, AudioSource, Camera, PlayerPrefs and WaitForSeconds. Nothing is
// rendered and no sound is played: each keeps the state it is given. PlayerPrefs keeps its ints in
// PlayerPrefs.txt in the working folder, so they last from one launch to the next.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Light : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        /// <summary>
        /// With no screen, the mouse's position is already a point on the board.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public static class PlayerPrefs
    {
        private const string k_File = "PlayerPrefs.txt";
        private static Dictionary<string, int> s_Ints;

        public static int GetInt(string key)
        {
            return Ints().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Ints()[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Ints().Clear();
            Save();
        }

        private static Dictionary<string, int> Ints()
        {
            if (s_Ints == null)
            {
                s_Ints = new Dictionary<string, int>();
                if (File.Exists(k_File))
                {
                    foreach (string line in File.ReadAllLines(k_File))
                    {
                        string[] pair = line.Split('=');
                        s_Ints[pair[0]] = int.Parse(pair[1]);
                    }
                }
            }

            return s_Ints;
        }

        private static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in s_Ints)
                lines.Add(pair.Key + "=" + pair.Value);

            File.WriteAllLines(k_File, lines);
        }
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }
}
