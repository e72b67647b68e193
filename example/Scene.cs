// The Unity player's stand-in: it builds the scene that the game's scripts expect (blank
// placeholders named after their fields where nothing more is needed), runs the player loop, and
// plays the commands that stand for the player's touches and the UI's buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the three scripts that Command and Show use directly; every other object is found by name
/// or by searching the active scripts. Make must run before any command, because Show reads
/// m_Game's bubble arrays and Button searches the objects Make created.
/// </summary>
public class Scene
{
    public GameManager m_Game;
    public Language m_Language;
    public PurshaseManager m_Purshase;
    private readonly List<GameObject> m_Shown = new List<GameObject>();

    /// <summary>
    /// A launch: a new scene, then its first frame.
    /// </summary>
    public static Scene Build()
    {
        // Each GameObject constructor adds the new object to Player.s_Scene. The first Frame runs
        // only after Make, so every script already has its references set when it first runs.
        Player.Clear();
        Scene scene = new Scene();
        scene.Make();
        Player.Frame();
        return scene;
    }

    /// <summary>
    /// wait SECONDS, click NAME, press X Z, release, show, or a UI button: the public method of that
    /// name, with an optional integer, on the scene object that has it.
    /// </summary>
    public void Command(string line)
    {
        // Splitting on spaces and tabs with empty entries dropped lets any run of blanks separate
        // words. A blank line gives no words and is ignored. A wait or press missing its number
        // throws IndexOutOfRangeException.
        string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        switch (words[0])
        {
            case "wait":
                // Seconds become whole frames: the seconds are divided by the frame time and
                // rounded to the nearest integer. A wait shorter than half a frame therefore runs
                // no frame.
                int frames = (int)Math.Round(Number(words[1]) / Player.k_FrameTime);
                // Stops once a frame makes the game quit, so no frame runs after quitting.
                for (int i = 0; i < frames && !Application.hasQuit; i++)
                    Player.Frame();
                break;
            case "click":
                // Find skips inactive objects and objects under an inactive parent, so a button on
                // a hidden canvas is reported as missing. When names repeat, the first match in
                // the scene's list is clicked.
                GameObject target = GameObject.Find(words[1]);
                if (target)
                    target.SendMessage("OnMouseDown");
                else
                    Console.WriteLine("No active object " + words[1]);
                break;
            case "press":
                Input.Press(new Vector3(Number(words[1]), 0f, Number(words[2])));
                break;
            case "release":
                Input.Release();
                break;
            case "show":
                Show();
                break;
            default:
                Button(words);
                break;
        }
    }

    /// <summary>
    /// With the invariant culture, a dot is the decimal separator whatever the machine's locale. A
    /// word that is not a number throws FormatException.
    /// </summary>
    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private void Button(string[] words)
    {
        bool hasArgument = words.Length > 1;
        // The signature depends on the word count: one int parameter when a second word is given,
        // none otherwise. So "BuyConsumable 0" reaches PurshaseManager.BuyConsumable(0), which
        // buys two_months_out, while "BuyConsumable" alone matches nothing and ends at the message
        // below.
        Type[] parameters = hasArgument ? new Type[] { typeof(int) } : Type.EmptyTypes;
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // DeclaredOnly restricts the match to methods written in the script's own class, so
            // inherited members such as ToString can't be called. The name match is
            // case-sensitive. Only active scripts are searched, in the scene's order.
            MethodInfo method = b.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly, null, parameters, null);
            if (method == null)
                continue;

            // A second word that is not an integer throws FormatException here, and words after
            // the second are ignored. The return means only the first script with the method is
            // called.
            method.Invoke(b, hasArgument ? new object[] { int.Parse(words[1]) } : null);
            return;
        }

        Console.WriteLine("No command or button " + words[0]);
    }

    /// <summary>
    /// The active canvases and signs, the visible texts, and each active bubble.
    /// </summary>
    private void Show()
    {
        List<string> shown = new List<string>();
        foreach (GameObject go in m_Shown)
        {
            // An object whose own flag is on but whose parent is hidden is left out, for example
            // GalkaRules while CanvasRules is closed.
            if (go.activeInHierarchy)
                shown.Add(go.name);
        }

        Console.WriteLine("Shown: " + string.Join(", ", shown));
        // Only texts on active objects are returned, and empty texts are skipped, so a label that
        // was never set is not printed.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.text != "")
                Console.WriteLine(text.gameObject.name + ": " + text.text);
        }

        ShowBubbles("Round", m_Game.m_TargetObject);
        ShowBubbles("Puzzle", m_Game.m_TargetObject2);
    }

    private static void ShowBubbles(string set, TargetObject[] bubbles)
    {
        for (int i = 0; i < bubbles.Length; i++)
        {
            // Skips empty or destroyed slots and hidden bubbles but keeps i, so the printed
            // indexes are slot numbers and can have gaps. This check uses activeSelf, which
            // ignores parents.
            if (!bubbles[i] || !bubbles[i].gameObject.activeSelf)
                continue;

            Vector3 p = bubbles[i].transform.position;
            string lit = bubbles[i].m_Light.enabled ? " lit" : "";
            // For example, a lit red bubble in slot 3 at (1.25, 0, -0.5) prints "Round bubble 3
            // red 1.25 -0.50 lit". The y coordinate is not printed.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} bubble {1} {2} {3:F2} {4:F2}{5}", set, i, bubbles[i].m_Type, p.x, p.z, lit));
        }
    }

    /// <summary>
    /// The creation order here is also the order in which Button and FindObjectsOfType search. Each
    /// script gets its references right after it is added.
    /// </summary>
    private void Make()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameManager game = m_Game = new GameObject("GameManager").AddComponent<GameManager>();
        m_Language = new GameObject("Language").AddComponent<Language>();
        LinkPurshase link = new GameObject("LinkPurshase").AddComponent<LinkPurshase>();
        m_Purshase = new GameObject("PurshaseManager").AddComponent<PurshaseManager>();
        game.m_Adv = new GameObject("AdvertiseService").AddComponent<AdvertiseService>();
        game.m_Adv.m_AppKey = "example-app-key";
        game.m_Language = m_Language;
        m_Language.m_GameManager = game;
        link.m_GameManager = game;
        // Index 0 of each array is the product bought by "BuyConsumable 0" and "BuyNonConsumable
        // 0". The store reads these ids in its Start.
        m_Purshase.m_Consumables = new string[] { "two_months_out" };
        m_Purshase.m_NonConsumables = new string[] { "forever_out" };

        GameObject rules = game.m_CanvasRules = Shown("CanvasRules", null, false);
        GameObject menu = game.m_CanvasMenu = Shown("CanvasMenu", null, true);
        GameObject pay = game.m_CanvasPay = Shown("CanvasPay", null, false);
        GameObject payArcada = game.m_CanvasPayArcada = Shown("CanvasPayArcada", null, false);
        GameObject endRound = game.m_CanvaEndRound = Shown("CanvasEndRound", null, false);
        GameObject endArcada = game.m_CanvasEndArcada = Shown("CanvasEndArcada", null, false);
        // The HUD is made with Make rather than Shown, so Show never lists the HUD itself, though
        // it does list its children TextAds, RoundOne and Reset.
        GameObject hud = Make("Hud", null, true);

        game.m_TextCurrentRound = MakeText("TextCurrentRound", hud);
        game.m_TextBestRound = MakeText("TextBestRound", hud);
        game.m_TextCurrentArcada = MakeText("TextCurrentArcada", hud);
        game.m_TextBestArcada = MakeText("TextBestArcada", hud);
        game.m_TextTimer = MakeText("TextTimer", hud);
        game.m_TextAds = Shown("TextAds", hud, false);
        game.m_RoundOne = Shown("RoundOne", hud, false);
        game.m_Settings = Make("Settings", hud, true);
        Make("Menu", hud, true).AddComponent<Menu>().m_GameManager = game;
        game.m_ResetButton = Shown("Reset", hud, true);
        game.m_ResetButton.AddComponent<Reset>().m_GameManager = game;
        game.m_ImageReset = game.m_ResetButton.AddComponent<Image>();

        Make("Play", menu, true).AddComponent<Play>().m_GameManager = game;
        // Each name's suffix matches its m_ModePlay value, from 1 to 3.
        for (int i = 1; i <= 3; i++)
        {
            ModePlay mode = Make("ModePlay" + i, menu, true).AddComponent<ModePlay>();
            mode.m_ModePlay = i;
            mode.m_GameManager = game;
        }

        game.m_GalkaMode = Make("GalkaMode", menu, true);
        game.m_PosRound = Make("PosRound", menu, true, -2f, 3f);
        game.m_PosArcada = Make("PosArcada", menu, true, -2f, 2f);
        game.m_PosGolova = Make("PosGolova", menu, true, -2f, 1f);
        game.m_GalkaWorld = Make("GalkaWorld", menu, true, 2f, 3f);
        game.m_PosRiver = Make("PosRiver", menu, true, 2f, 3f);
        game.m_PosWood = Make("PosWood", menu, true, 2f, 2f);
        game.m_PosNight = Make("PosNight", menu, true, 2f, 1f);
        game.m_GalkaWorld2 = Make("GalkaWorld2", endRound, true, 2f, -1f);
        game.m_PosRiver2 = Make("PosRiver2", endRound, true, 2f, -1f);
        game.m_PosWood2 = Make("PosWood2", endRound, true, 2f, -2f);
        game.m_PosNight2 = Make("PosNight2", endRound, true, 2f, -3f);
        game.m_ButtonPay = Shown("ButtonPay", menu, true);
        game.m_GalkaRules = Shown("GalkaRules", rules, false);
        Make("Strelka", rules, true, 1f, 0f).AddComponent<Strelka>();

        game.m_ItogArcada1 = MakeText("ItogArcada1", endArcada);
        game.m_ItogArcada2 = MakeText("ItogArcada2", endArcada);
        game.m_ItogArcada3 = MakeText("ItogArcada3", endArcada);
        game.m_TextItogRound1 = MakeText("TextItogRound1", endRound);
        game.m_TextItogRound2 = MakeText("TextItogRound2", endRound);
        game.m_TextItogRound3 = MakeText("TextItogRound3", endRound);

        game.m_WorldRiver = Shown("WorldRiver", null, true);
        game.m_WorldWood = Shown("WorldWood", null, false);
        game.m_WorldNight = Shown("WorldNight", null, false);
        game.m_Music = MakeSound("Music", 0.5f);
        game.m_FonRiver = MakeSound("FonRiver", 1f);
        game.m_FonWood = MakeSound("FonWood", 1f);
        game.m_FonNight = MakeSound("FonNight", 1f);
        game.m_Bubble = MakeSound("Bubble", 1f);
        game.m_Combo = MakeSound("Combo", 1f);
        game.m_BigCombo = MakeSound("BigCombo", 1f);
        game.m_Bomb1 = MakeSound("Bomb1", 1f);
        game.m_Bomb2 = MakeSound("Bomb2", 1f);
        game.m_Salut = MakeSound("Salut", 1f);

        game.m_Sled = Make("Sled", null, false);
        game.m_Finger = Make("Finger", null, false);
        game.m_StrelkaSearch = Shown("StrelkaSearch", null, false);
        game.m_StrelkaSearch.AddComponent<StrelkaSearch>();
        game.m_StrelkaSpriteLeft = Make("StrelkaSpriteLeft", game.m_StrelkaSearch, false);
        game.m_StrelkaSpriteRight = Make("StrelkaSpriteRight", game.m_StrelkaSearch, false);

        game.m_PrefabTarget = Bubbles("RoundBubble");
        game.m_PrefabTarget2 = Bubbles("PuzzleBubble");
        // One popup prefab is made for each point value, in the same order; for example,
        // m_PrefabOchky[2] is Ochky10.
        int[] points = { 5, 7, 10, 13, 15 };
        game.m_PrefabOchky = new GameObject[points.Length];
        for (int i = 0; i < points.Length; i++)
            game.m_PrefabOchky[i] = Popup<Ochky>("Ochky" + points[i]);

        game.m_PrefabTouthend = Popup<Ochky1000>("Ochky1000");

        // Texts 0-3 are on the rules, 4-13 and 34 in the menu (11 on the pay button), 14-16 and the
        // second world choice 30-33 on the round's results, 17-20 on the pay canvas, 21-23 on the
        // endless results, 24-29 on the endless pay canvas.
        GameObject[] holders = { rules, menu, endRound, pay, endArcada, payArcada, endRound, menu };
        // h indexes holders. It moves on when i reaches ends[h], the first index of the next
        // range: i = 4 moves from rules to menu, and i = 30 moves from payArcada back to endRound.
        // The last end, 35, is never reached because i stops at 34, but it keeps ends[h] in range
        // while h is 7. Each end must be greater than the one before it, since h advances at most
        // once per index.
        int[] ends = { 4, 14, 17, 21, 24, 30, 34, 35 };
        m_Language.m_TextObject = new Text[35];
        for (int i = 0, h = 0; i < 35; i++)
        {
            if (i == ends[h])
                h++;

            // Text 11 is the one exception to the ranges. It goes on ButtonPay, which is itself a
            // child of the menu.
            m_Language.m_TextObject[i] = MakeText("TextObject" + i, i == 11 ? game.m_ButtonPay : holders[h]);
        }

        m_Language.m_ObjectEng = new GameObject[] { Shown("LanguageEng", menu, true) };
        m_Language.m_ObjectRus = new GameObject[] { Shown("LanguageRus", menu, false) };
    }

    /// <summary>
    /// Every object made here lies at y 0, and a null parent makes it a root. The flag is set only
    /// on this object, so a child stays hidden while its parent is inactive, whatever its own flag
    /// says.
    /// </summary>
    private static GameObject Make(string name, GameObject parent, bool active, float x = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent ? parent.transform : null;
        go.transform.position = new Vector3(x, 0f, z);
        go.SetActive(active);
        return go;
    }

    private GameObject Shown(string name, GameObject parent, bool active)
    {
        GameObject go = Make(name, parent, active);
        m_Shown.Add(go);
        return go;
    }

    /// <summary>
    /// Text objects are always active. Their text starts empty, so Show prints nothing for them
    /// until the game sets a text.
    /// </summary>
    private static Text MakeText(string name, GameObject parent)
    {
        return Make(name, parent, true).AddComponent<Text>();
    }

    private static AudioSource MakeSound(string name, float volume)
    {
        AudioSource sound = Make(name, null, true).AddComponent<AudioSource>();
        sound.volume = volume;
        return sound;
    }

    /// <summary>
    /// One prefab a colour, inactive until play shows it: a light, a body, and a collider of radius
    /// 0.7, so bubbles touch when their centres are within 1.4, the chain's radius.
    /// </summary>
    private static GameObject[] Bubbles(string name)
    {
        // Prefab i has colour i, so m_PrefabTarget[0] is the red bubble and m_PrefabTarget[3] the
        // yellow one.
        string[] colours = { "red", "green", "blue", "yellow" };
        GameObject[] prefabs = new GameObject[colours.Length];
        for (int i = 0; i < colours.Length; i++)
        {
            GameObject go = new GameObject(name + "_" + colours[i]);
            TargetObject target = go.AddComponent<TargetObject>();
            target.m_Type = colours[i];
            target.m_Light = go.AddComponent<Light>();
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 0.7f;
            // The prefab is deactivated because Instantiate copies the active flag, so every copy
            // also starts hidden.
            go.SetActive(false);
            Player.MakeAsset(go);
            prefabs[i] = go;
        }

        return prefabs;
    }

    /// <summary>
    /// Unlike the bubbles, these prefabs stay active, so each copy is live as soon as it is made.
    /// </summary>
    private static GameObject Popup<T>(string name) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<T>();
        Player.MakeAsset(go);
        return go;
    }
}
