using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with a first launch of the example's scene: no saved prefs, nothing bought.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter m_Out = new StringWriter();
    protected Scene m_Scene;

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        StandInStore.Approves = false;
        StandInStore.Owned.Clear();
        Console.SetOut(m_Out);
        Launch();
    }

    protected GameManager Game
    {
        get { return m_Scene.m_Game; }
    }

    /// <summary>
    /// A new launch. The game's static state starts anew, as in a new process.
    /// </summary>
    protected void Launch()
    {
        foreach (FieldInfo field in typeof(PurshaseManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            field.SetValue(null, null);

        m_Scene = Scene.Build();
    }

    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
            m_Scene.Command(line);
    }

    /// <summary>
    /// Holds the finger on the board at (x, z) for the given seconds.
    /// </summary>
    protected void Pop(float x, float z, float seconds = 1f)
    {
        Do(FormattableString.Invariant($"press {x} {z}"), FormattableString.Invariant($"wait {seconds}"), "release", "wait 0.1");
    }

    /// <summary>
    /// Hides every bubble of the set but those asked for, each of a colour at (x, z).
    /// </summary>
    protected void Place(TargetObject[] set, params (string colour, float x, float z)[] bubbles)
    {
        foreach (TargetObject t in set.Where(t => t))
            t.gameObject.SetActive(false);

        foreach ((string colour, float x, float z) b in bubbles)
        {
            TargetObject t = set.First(t => t && !t.gameObject.activeSelf && t.m_Type == b.colour);
            t.transform.position = new Vector3(b.x, 0f, b.z);
            t.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// n bubbles of a colour in a row 1.0 apart from x = -4 at z, and a lone blue one far away.
    /// </summary>
    protected static (string, float, float)[] Row(string colour, int n, float z = 0f)
    {
        return Enumerable.Range(0, n).Select(i => (colour, -4f + i, z)).Append(("blue", 4f, 6f)).ToArray();
    }

    protected static int Active(TargetObject[] set)
    {
        return set.Count(t => t && t.gameObject.activeSelf);
    }

    protected int Count(string text)
    {
        return m_Out.ToString().Split(text).Length - 1;
    }
}
