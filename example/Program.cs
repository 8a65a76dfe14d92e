// The host's stand-in: builds the battle scene in code, as its scene file would hold it, and plays Unity's part
// (frames, taps, button presses) from typed commands. The scene's numbers are this example's own plain data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

// Each argument runs as a command before the scene exists, so key=value arguments set PlayerPrefs
// that the scene then reads as it wakes and starts.
foreach (string arg in args)
{
    BattleScene.Run(arg);
}
// The scene is loaded once up front; later loads happen only when a command asks for this scene
// again.
BattleScene.Load();
Console.WriteLine(BattleScene.ScreenText());
string line;
// Input stops at end of stream, or when a command asks for a scene other than this one; the screen
// is printed after each command that keeps the run going.
while ((line = Console.ReadLine()) != null && BattleScene.Run(line))
{
    Console.WriteLine(BattleScene.ScreenText());
}

public static class BattleScene
{
    /// <summary>
    /// Build index of the battle scene: a request for this index reloads it, and any other index
    /// ends the run.
    /// </summary>
    public const int BuildIndex = 1;
    /// <summary>
    /// Each tap and method command takes one frame of 1/30 s, and wait n takes frames until n
    /// seconds are used, so wait 0.01 still runs one whole frame and wait 1 runs about thirty.
    /// </summary>
    const float FrameLength = 1 / 30f;
    // GameManager's own public fields, as the scene file fills them.
    static readonly FieldInfo[] fields = typeof(GameManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

    // The UI that the scene shows at first; the other UI objects start hidden until the code opens them.
    static readonly string[] shown = { "infernaryPanel", "infernaryOrc", "possibleGoldPanel", "possibleTroopsPanel",
        "watchadBtngold", "watchAdBtnTroops", "money", "fieldTroops", "healPotTxt", "killPottxt", "missionText",
        "rewardAdCoins", "rewardAdtroops", "earnedTxt", "earnmultyTxt", "heallight", "killfx" };
    // Where a UI object sits in the hierarchy: its name, then its parent's.
    static readonly string[] nested = { "infernaryPanel placement", "rangedPanel placement", "specialPanel placement",
        "cavalryPanel placement", "siegePanel placement", "infernaryOrc enemySelectPanel", "rangedOrc enemySelectPanel",
        "speicalOrcs enemySelectPanel", "cavalryOrcs enemySelectPanel", "siegeOrcs enemySelectPanel", "enemySelectPanel placement",
        "missionText missionPanel", "earnedTxt youEarned", "earnmultyTxt youEarned", "rewardAdCoins watchadBtngold",
        "rewardAdtroops watchAdBtnTroops", "heallight prefabs", "killfx prefabs" };

    /// <summary>
    /// Engine.Load rebuilds the scene and wakes its active behaviours, and the frame after it runs
    /// their Start and first Update; the instance is read only after that frame.
    /// </summary>
    public static GameManager Load()
    {
        Engine.Load(BuildIndex, Build);
        Engine.Frame(FrameLength);
        return GameManager.instance;
    }

    static void Build()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<BlurOptimized>();
        // Centred over the field, 100 up: the Camera here turns a tap at screen (x, y) into a
        // downward ray from world (x, 100, y), so screen y becomes field depth z.
        cam.transform.position = new Vector3(Screen.width / 2, 100, Screen.height / 2);
        // The ground spans z 0 to 480 with its top at height 0, and the blocker-tagged orc side
        // covers only z 240 to 480 with its top at 2. A downward ray over the far half therefore
        // meets the orc side first, at distance 98 rather than 100: taps with screen y above 240
        // land on the orc side, lower ones on the ground.
        Box("ground", "Untagged", -1, Screen.height / 2, Screen.height);
        Box("orc side", "blocker", 1, Screen.height * 3 / 4, Screen.height / 2);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Music is playing from the start, so pausing has something to pause.
        new GameObject("music").AddComponent<AudioSource>().Play();
        new GameObject("healsfx").AddComponent<AudioSource>();
        new GameObject("dirtexpl").AddComponent<AudioSource>();
        new GameObject("AdMander").AddComponent<AdMander>();
        GameObject prefabs = new GameObject("prefabs");
        // Templates under this inactive object are not active in the hierarchy, so tag searches,
        // Update and the Awake pass at load all skip them; only their clones take part.
        prefabs.SetActive(false);

        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<AudioSource>();
        GameManager gm = manager.AddComponent<GameManager>();
        // Containers are made first, so a field of the same name reuses them and nested can parent
        // to them even when GameManager has no such field.
        Dictionary<string, GameObject> ui = new Dictionary<string, GameObject> { { "prefabs", prefabs } };
        foreach (string name in new[] { "placement", "enemySelectPanel", "missionPanel", "youEarned", "watchadBtngold", "watchAdBtnTroops" })
        {
            ui[name] = new GameObject(name);
        }
        foreach (FieldInfo f in fields)
        {
            if (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Text))
            {
                // There is one object per GameObject or Text field, named after the field; a Text
                // field gets a Text component on it, and the field holds that component.
                GameObject go = ui.ContainsKey(f.Name) ? ui[f.Name] : ui[f.Name] = new GameObject(f.Name);
                // Only names listed in shown start active; the rest wait for the game to open
                // them.
                go.SetActive(shown.Contains(f.Name));
                f.SetValue(gm, f.FieldType == typeof(Text) ? go.AddComponent<Text>() : go);
            }
        }
        // Each name in nested must already be a key of ui, either a container or a field. A child
        // then shows only while every parent up its chain is active.
        foreach (string pair in nested)
        {
            string[] names = pair.Split(' ');
            ui[names[0]].transform.parent = ui[names[1]].transform;
        }
        gm.turnOffUI = new[] { ui["placement"], gm.possibleGoldPanel, gm.possibleTroopsPanel };
        gm.tutorials = Many(3, i => Child("tutorial" + (i + 1), gm.tutorPanel));
        gm.terrains = Many(2, i => new GameObject("terrain" + (i + 1)));
        gm.terrains[1].SetActive(false);
        gm.pop = new AudioClip();

        // Troop i costs 50 + 10i, so troop 8 costs 130 and troop 13 costs 180. Orc i costs 60 +
        // 10i, so orc 2 costs 80. All templates sit under the inactive prefabs object.
        gm.troops = Many(25, i => Unit("troop" + i, "Player", prefabs, 0, 0));
        gm.prices = Many(25, i => 50 + 10 * i);
        gm.enemies = Many(5, i => Unit("orc" + i, "Enemy", prefabs, 0, 0));
        gm.orcprices = Many(5, i => 60 + 10 * i);
        // Mission i holds i / 5 + 1 orcs at z = 400 on the orc side, at x = 300, 350 and so on:
        // missions 0 to 4 have one orc, missions 20 to 24 have five. Each mission starts hidden,
        // so its orcs join only once the game shows it.
        gm.missions = Many(25, i => new GameObject("mission" + (i + 1)));
        for (int i = 0; i < 25; i++)
        {
            gm.missions[i].SetActive(false);
            for (int k = 0; k <= i / 5; k++)
            {
                Unit("mission orc", "Enemy", gm.missions[i], 300 + 50 * k, 400);
            }
        }
        // Mission i pays 500 + 100i gold and allows 5 + i troops: mission 0 gives 500 and 5,
        // mission 9 gives 1400 and 14.
        gm.missionGold = Many(25, i => 500 + 100 * i);
        gm.maxTroops = Many(25, i => 5 + i);
    }

    static T[] Many<T>(int count, Func<int, T> make)
    {
        return Enumerable.Range(0, count).Select(make).ToArray();
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Units stand at height 2 under the given parent, tagged for their side, each with an AI.
    /// </summary>
    static GameObject Unit(string name, string tag, GameObject parent, float x, float z)
    {
        GameObject go = Child(name, parent);
        go.tag = tag;
        go.transform.position = new Vector3(x, 2, z);
        go.AddComponent<AI>();
        return go;
    }

    // A collider 2 high and as wide as the field, centred at height y and screen height z, as deep as given.
    static void Box(string name, string tag, float y, float z, float depth)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(Screen.width / 2, y, z);
        go.AddComponent<Collider>().size = new Vector3(Screen.width, 2, depth);
    }

    // Carries out one command; false when the run ends (a scene outside this program was asked for).
    public static bool Run(string line)
    {
        // Words are split on spaces; an empty line does nothing and runs no frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return true;
        }
        if (w[0] == "tap")
        {
            // A tap is one frame with screen point x y as the mouse position;
            // GetMouseButtonDown(0) and touchCount see it for that frame only.
            Engine.Frame(FrameLength, new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
        }
        else if (w[0] == "wait")
        {
            for (float t = 0; t < float.Parse(w[1]); t += FrameLength)
            {
                Engine.Frame(FrameLength);
            }
        }
        else if (w[0].Contains('='))
        {
            // key=value sets an int PlayerPref without running a frame; the scene sees it on its
            // next frame or load.
            string[] kv = w[0].Split('=');
            PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
        }
        else
        {
            // Any other word names a public GameManager method. Only the first parameter is
            // filled, from the second word converted to its type: OnTroopsSpawn 3 passes the int
            // 3, and BtnClicked Prev passes the string Prev.
            MethodInfo m = typeof(GameManager).GetMethod(w[0]);
            if (m == null)
            {
                Console.WriteLine("no such command: " + w[0]);
                return true;
            }
            Type p = m.GetParameters().Select(x => x.ParameterType).FirstOrDefault();
            try
            {
                m.Invoke(GameManager.instance, p == null ? null : new[] { Convert.ChangeType(w[1], p) });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception inside the method is logged and play goes on; the
                // frame after it still runs.
                Debug.Log(e.InnerException);
            }
            Engine.Frame(FrameLength);
        }
        // This check follows every command, so a scene request made by whatever command ran is
        // carried out before the screen is printed.
        if (SceneManager.requested == BuildIndex)
        {
            Load();
        }
        else if (SceneManager.requested != null)
        {
            Console.WriteLine("load scene " + SceneManager.requested + ": not part of this program");
            return false;
        }
        return true;
    }

    // The screen: each active Text, then the active objects that GameManager's UI fields hold.
    public static string ScreenText()
    {
        // Each field is read from the current instance. A Text adds its line only while active in
        // the hierarchy, and a GameObject, or each element of a GameObject[], adds its name while
        // active. For a Text field, v as GameObject is null, so that entry is skipped.
        List<string> lines = new List<string>();
        List<string> objects = new List<string>();
        foreach (FieldInfo f in fields)
        {
            object v = f.GetValue(GameManager.instance);
            Text text = v as Text;
            if (text != null && text.gameObject.activeInHierarchy)
            {
                lines.Add(f.Name + ": " + text.text);
            }
            foreach (GameObject go in (v as GameObject[]) ?? new[] { v as GameObject })
            {
                if (go != null && go.activeInHierarchy)
                {
                    objects.Add(go.name);
                }
            }
        }
        // Distinct drops names listed by more than one field, such as the panels also held in
        // turnOffUI.
        lines.Add("shown: " + string.Join(", ", objects.Distinct()));
        // Lines are joined with the platform's newline, which may be two characters.
        return string.Join(Environment.NewLine, lines);
    }
}
