// The start: does the engine player's part. Builds the scenes that the scripts load by name (the
// engine would read them from scene files), runs frames, feeds the players' buttons and the UI
// buttons' clicks from typed lines, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using TMPro.Examples;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1 / 60f;
    // The buttons of the engine's input settings: player two's carry "_P2".
    static readonly string[] Buttons = { "Throw", "Kick", "Slide", "Roll", "Throw_P2", "Kick_P2", "Slide_P2", "Roll_P2" };

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "menu");
        Console.WriteLine(Screen());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine($"error: {e.Message}");
            }
        }
    }

    public static void Start(string scene)
    {
        Engine.Register("menu", Menu);
        Engine.Register("test", Level);
        Engine.Register("results", Results);
        Engine.Register("benchmark", Benchmark);
        Engine.Start(scene);
    }

    /// <summary>
    /// Carries out one typed line: "wait SECONDS", button names, "Type.Method [argument]" or
    /// "type VALIDATOR CHARACTERS"; returns the screen after it.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var click = words.Length is 1 or 2 ? words[0].Split('.') : new string[0];
        if (words.Length == 2 && words[0] == "wait")
        {
            for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0 && !Engine.Quit; i--)
            {
                Engine.Frame(FrameTime);
            }
        }
        else if (words.Length == 3 && words[0] == "type")
        {
            return Type(words[1], words[2]) + "\n" + Screen();
        }
        else if (words.Length > 0 && words.All(Buttons.Contains))
        {
            Engine.Press(words);
            Engine.Frame(FrameTime);
        }
        else if (click.Length == 2)
        {
            Click(click[0], click[1], words.Skip(1).ToArray());
        }
        else
        {
            throw new FormatException($"can't read \"{line}\"");
        }
        return Screen();
    }

    /// <summary>
    /// A UI button's click: the public method on the scene's live object of that type. It is
    /// followed by two frames, so that a scene it loads has started.
    /// </summary>
    static void Click(string typeName, string methodName, string[] args)
    {
        var type = typeof(GameManager).Assembly.GetType(typeName) ?? throw new FormatException($"no type {typeName}");
        var target = UnityEngine.Object.FindObjectOfType(type) ?? throw new InvalidOperationException($"no {typeName} in this scene");
        var method = type.GetMethod(methodName, args.Select(a => typeof(string)).ToArray()) ?? throw new FormatException($"no {typeName}.{methodName} for {args.Length} argument(s)");
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        Engine.Frame(FrameTime);
        Engine.Frame(FrameTime);
    }

    /// <summary>Types the characters into an empty field through a new instance of the validator.</summary>
    public static string Type(string validator, string characters)
    {
        var type = typeof(TMP_DigitValidator).Assembly.GetType("TMPro." + validator) ?? throw new FormatException($"no validator {validator}");
        var field = (TMP_InputValidator)Activator.CreateInstance(type);
        string text = "", rejected = "";
        int caret = 0;
        foreach (var ch in characters)
        {
            if (field.Validate(ref text, ref caret, ch) == 0) { rejected += ch; }
        }
        return $"{validator}: \"{text}\" caret {caret}" + (rejected.Length > 0 ? $", rejected \"{rejected}\"" : "");
    }

    /// <summary>
    /// The scene's name; the lane from x=-10 to 10 with the cats (R repairer, C chaotic, ! when
    /// warned) and the objects (o intact, ^ in flight, x broken, + repaired); the active texts;
    /// the sounds played since the last screen.
    /// </summary>
    public static string Screen()
    {
        var lines = new List<string> { $"[{Engine.Scene}]" };
        var repairer = UnityEngine.Object.FindObjectOfType<GatitoReparador>();
        var chaotic = UnityEngine.Object.FindObjectOfType<GatitoCaotico>();
        if (repairer != null && chaotic != null)
        {
            var lane = new string('.', 41).ToCharArray();
            void Put(Component c, string mark)
            {
                int at = (int)Math.Round((c.transform.position.x + 10) * 2);
                for (int i = 0; i < mark.Length; i++)
                {
                    if (at + i >= 0 && at + i < lane.Length) { lane[at + i] = mark[i]; }
                }
            }
            foreach (var d in UnityEngine.Object.FindObjectsOfType<Destruible>())
            {
                Put(d, d.Repaired ? "+" : d.Throwed ? "^" : d.Broken ? "x" : "o");
            }
            Put(repairer, repairer.transform.Find("warning").gameObject.activeSelf ? "R!" : "R");
            Put(chaotic, chaotic.transform.Find("warning").gameObject.activeSelf ? "C!" : "C");
            lines.Add("|" + new string(lane) + "|");
        }
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<TMP_Text>()
            .Select(t => t is TextMeshProUGUI ? $"{t.name}: {t.text}" : $"TextMeshPro \"{t.text}\" size {t.fontSize}")
            .Concat(UnityEngine.Object.FindObjectsOfType<TextMesh>()
                .Select(t => $"TextMesh \"{t.text}\" size {t.fontSize} font {t.font.name} material {t.GetComponent<Renderer>().sharedMaterial.name}"))
            .GroupBy(s => s).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key));
        if (Engine.Sounds.Count > 0) { lines.Add("sounds: " + string.Join(", ", Engine.Sounds)); }
        Engine.Sounds.Clear();
        return string.Join("\n", lines);
    }

    #region Scenes
    static void Menu()
    {
        Set(new GameObject("GameManager").AddComponent<GameManager>(), ("gameLevel", "test"));
    }

    static void Level()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var background = new GameObject("Background");
        for (int i = 0; i < 2; i++)
        {
            Child(background, "part" + i, 20 * i).AddComponent<SpriteRenderer>().bounds.size = new Vector3(20, 10);
        }
        Set(new GameObject("ScrollManager").AddComponent<ScrollManager>(), ("scrollSpeed", 6f), ("bgScroll", background.AddComponent<Scrollable>()));

        var repairer = Cat<GatitoReparador>("GatitoReparador", -6);
        var check = Child(repairer.gameObject, "check");
        check.SetActive(false);
        Set(repairer, ("repairedPoint", Child(repairer.gameObject, "repairedPoint", 0, 1.5f).transform), ("check", check));
        var chaotic = Cat<GatitoCaotico>("GatitoCaotico", 3);
        var hitbox = Child(chaotic.gameObject, "hitbox", 2.5f);
        hitbox.AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
        hitbox.AddComponent<GatoHitbox>();

        var blank = new Sprite { name = "blank" };
        Destruible Prop(string name)
        {
            var go = Engine.Prefab(new GameObject(name));
            go.AddComponent<BoxCollider2D>();
            var spr = Child(go, "spr");
            spr.AddComponent<Animator>();
            spr.AddComponent<SpriteRenderer>();
            return Set(go.AddComponent<Destruible>(), ("spriteNormal", blank), ("spriteRoto", blank), ("brokenColor", new Color(0.5f, 0.5f, 0.5f)));
        }
        var decoration = Engine.Prefab(new GameObject("decoration"));
        decoration.AddComponent<SpriteRenderer>().sprite = blank;
        var gameOver = new GameObject("GameOver");
        Set(new GameObject("LevelManager").AddComponent<LevelManager>(),
            ("destruiblePrefabs", new[] { Prop("cup"), Prop("vase") }), ("scrollablePrefabs", new[] { decoration.AddComponent<Scrollable>() }),
            ("gatoReparador", repairer), ("gatoCaotico", chaotic), ("gameOverScreen", gameOver),
            ("gameOverText", Text("GameOverText", "Game Over", gameOver)), ("gameOverContinueText", Text("ContinueText", "", gameOver)),
            ("patterns", new[] { new Pattern { times = new[] { 0f } }, new Pattern { times = new[] { 0f, 2f } } }));

        var combo = Text("Combo");
        combo.gameObject.AddComponent<Animator>();
        Set(new GameObject("UIManager").AddComponent<UIManager>(), ("vidasGatoReparador", Text("RepairerLives")), ("scoreGatoReparador", Text("Score")),
            ("vidasGatoCaotico", Text("ChaoticLives")), ("scoreMultGatoReparador", combo), ("timeGame", Text("Time")));

        var music = new GameObject("MusicManager");
        var musicSource = Child(music, "music").AddComponent<AudioSource>();
        musicSource.clip = new AudioClip { name = "music" };
        musicSource.loop = true;
        Set(music.AddComponent<MusicManager>(), ("musicSource", musicSource), ("fxSource", Child(music, "fx").AddComponent<AudioSource>()),
            ("throwSounds", new[] { new AudioClip { name = "throw" } }), ("catchSounds", new[] { new AudioClip { name = "catch" } }),
            ("gameOverSound", new AudioClip { name = "game over" }));

        // Player one repairs in the first round, player two throws.
        Set(new GameObject("Player1").AddComponent<Jugador>(), ("player", 0), ("gato", repairer));
        Set(new GameObject("Player2").AddComponent<Jugador>(), ("player", 1), ("gato", chaotic));
    }

    static void Results()
    {
        Set(new GameObject("ResultsScreen").AddComponent<ResultsScreen>(),
            ("timeP1", Text("TimeP1")), ("timeP2", Text("TimeP2")), ("scoreP1", Text("ScoreP1")), ("scoreP2", Text("ScoreP2")));
        new GameObject("SceneChanger").AddComponent<SceneChanger>();
    }

    static void Benchmark()
    {
        new GameObject("Benchmark03 TextMeshPro").AddComponent<Benchmark03>().SpawnType = 0;
        var textMesh = new GameObject("Benchmark03 TextMesh").AddComponent<Benchmark03>();
        textMesh.SpawnType = 1;
        textMesh.TheFont = new Font { name = "blank", material = new Material { name = "blank" } };
    }

    /// <summary>A cat with its "spr" child, hidden warning object, Animator and box.</summary>
    static T Cat<T>(string name, float x) where T : Gatito
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var spr = Child(go, "spr");
        spr.AddComponent<SpriteRenderer>();
        var warning = Child(go, "warning");
        warning.SetActive(false);
        return Set(go.AddComponent<T>(), ("animador", spr.AddComponent<Animator>()), ("warningObject", warning));
    }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.position = parent.transform.position + new Vector3(x, y);
        return go;
    }

    static TextMeshProUGUI Text(string name, string text = "", GameObject parent = null)
    {
        var t = (parent == null ? new GameObject(name) : Child(parent, name)).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>Fills serialized fields, as the engine does from a scene file.</summary>
    static T Set<T>(T target, params (string name, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            var t = target.GetType();
            FieldInfo f;
            while ((f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null)
            {
                t = t.BaseType;
            }
            f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
        }
        return target;
    }
    #endregion
}
