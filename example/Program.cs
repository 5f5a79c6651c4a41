// The host's part, done here instead of Unity: builds the game's scene, runs its frames in steps of
// 0.02 s, and turns each typed line into the event Unity would deliver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Builds the scene and prints one status line before any input, then delivers each typed line
    /// and prints the status after it. The run ends when input ends and ReadLine gives null.
    /// </summary>
    public static void Main()
    {
        BuildScene();
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
            Status();
        }
    }

    /// <summary>
    /// Every object the scene file would hold, with its fields set as the Inspector would set them,
    /// loaded on the engine.
    /// </summary>
    public static void BuildScene()
    {
        // Every object is gathered first and handed to LoadScene in one call, so all of them get
        // Awake and OnEnable before any gets Start, with every field below already set.
        List<GameObject> objects = new List<GameObject>();
        Func<string, GameObject> add = name =>
        {
            GameObject g = new GameObject(name);
            objects.Add(g);
            return g;
        };
        // The player's Animator sits beside Gamecontrol, so the attack clip's end event reaches
        // AttackDone.
        Gamecontrol game = add("Gamecontrol").AddComponent<Gamecontrol>();
        game.Anim = game.gameObject.AddComponent<Animator>();
        game.PosBone = add("PosBone").transform;
        game.PosBone.position = new Vector3(2, -1);
        game.txtScore = add("txtScore").AddComponent<Text>();
        game.txtHighScore = add("txtHighScore").AddComponent<Text>();
        game.txtKill = add("txtKill").AddComponent<Text>();
        game.PanelEndGame = add("PanelEndGame");
        game.PanelHighScore = add("PanelHighScore");
        game.PanelNote = add("PanelNote");
        game.btPlay = add("btPlay").AddComponent<Button>();
        game.btHideScore = add("btHideScore").AddComponent<Button>();
        game.btCloseHighScore = add("btCloseHighScore").AddComponent<Button>();
        // The record and good panels are each a button that closes it.
        game.record = add("record");
        game.record.AddComponent<Button>().onClick.AddListener(game.CloseRecord);
        // Both panels start hidden; they are not in the scene yet, so switching them off calls
        // nothing on them.
        game.record.SetActive(false);
        game.good = add("good");
        game.good.AddComponent<Button>().onClick.AddListener(game.CloseGood);
        game.good.SetActive(false);

        PoolSpawn spawn = add("PoolSpawn").AddComponent<PoolSpawn>();
        spawn.pools = new List<MPool>();
        // One pool per PoolType, added in the order GetValues returns. The lookups further down
        // use (int)type as a list position, so they rely on the enum's values running 0, 1, 2 in
        // that order.
        foreach (PoolType type in Enum.GetValues<PoolType>())
        {
            // The prefab is never added to objects, so it stays out of the scene: no Awake or
            // Update runs on it and FindObjectsOfType does not see it; only its spawned clones
            // live.
            GameObject prefab = new GameObject(type.ToString());
            spawn.pools.Add(new MPool { type = type, prefabs = prefab });
            if (type == PoolType.Bird)
            {
                BirdControl bird = prefab.AddComponent<BirdControl>();
                bird.AnimBird = prefab.AddComponent<Animator>();
                bird.Rig = prefab.AddComponent<Rigidbody2D>();
                bird.imBird = prefab.AddComponent<SpriteRenderer>();
            }
            else
            {
                AutoHidePool hide = prefab.AddComponent<AutoHidePool>();
                hide._type = type;
                // The tests find an effect still active after 0.9 s and back in its pool after 1.1
                // s.
                hide.time = 1;
            }
        }
        spawn.pools[(int)PoolType.EfDie].prefabs.AddComponent<RandomSize>();
        spawn.pools[(int)PoolType.EfDie].prefabs.AddComponent<Round>();
        // The bone's Rigidbody2D is what lets it fly and fall once thrown.
        spawn.pools[(int)PoolType.Bone].prefabs.AddComponent<Rigidbody2D>();

        SoundControl sound = add("SoundControl").AddComponent<SoundControl>();
        // Each AudioClip field gets a clip named after the field, so a log line such as
        // "PlayOneShot Aud_Click" tells which field was played.
        foreach (FieldInfo f in typeof(SoundControl).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            f.SetValue(sound, new AudioClip { name = f.Name });
        }
        sound.AudSound = sound.gameObject.AddComponent<AudioSource>();
        sound.AudMusic = sound.gameObject.AddComponent<AudioSource>();
        sound.AudMusic.clip = sound.Aud_BGR;
        add("AndroidUnity").AddComponent<AndroidUnity>();
        GameObject background = add("Background");
        background.AddComponent<MeshRenderer>();
        background.AddComponent<BGR>();
        add("Cmh").AddComponent<Cmh>();
        GameObject trap = add("Trap");
        // These tags are what "hit" and "miss" look for in Do.
        trap.tag = "Trap";
        trap.AddComponent<Collider2D>();
        GameObject end = add("EndGame");
        end.tag = "EndGame";
        end.AddComponent<Collider2D>();
        end.AddComponent<CheckEndGame>();
        Engine.LoadScene(objects.ToArray());
    }

    /// <summary>
    /// One typed line, delivered as Unity would deliver it.
    /// </summary>
    public static void Do(string line)
    {
        Gamecontrol game = Gamecontrol.Instance;
        // Spaces are dropped, so an empty line leaves no words, FirstOrDefault gives null and the
        // line reaches the default case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only the first live bird is used; this is null when none is flying.
        BirdControl bird = Object.FindObjectsOfType<BirdControl>().FirstOrDefault();
        // Indexing with [0] throws if the Cmh object is not live.
        Cmh cmh = Object.FindObjectsOfType<Cmh>()[0];
        switch (words.FirstOrDefault())
        {
            case "play":
                game.btPlay.onClick.Invoke();
                break;
            case "tap":
                game.OnPointerDown(new PointerEventData());
                // The attack clip's end event is sent by hand right after the press, so one "tap"
                // is a whole swing.
                game.gameObject.SendMessage("AttackDone");
                break;
            case "wait":
                // Seconds become whole 0.02 s steps, rounded: "wait 1.1" gives 55 steps and "wait
                // 0.005" gives none. Engine.Step scales each step by Time.timeScale, so at a
                // timeScale of 0 every step has a deltaTime of 0. A missing or non-numeric
                // argument throws.
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / 0.02f); i > 0; i--)
                {
                    Engine.Step(0.02f);
                }
                break;
            case "hit":
            case "miss":
                if (bird == null)
                {
                    Console.WriteLine("no bird about");
                    break;
                }
                // "hit" touches the Trap collider and "miss" the EndGame one, by sending
                // OnTriggerEnter2D as a collision would; First throws if that collider is not
                // live.
                string tag = words[0] == "hit" ? "Trap" : "EndGame";
                bird.gameObject.SendMessage("OnTriggerEnter2D", Object.FindObjectsOfType<Collider2D>().First(c => c.tag == tag));
                break;
            case "scores":
                game.btHideScore.onClick.Invoke();
                break;
            case "close":
                game.btCloseHighScore.onClick.Invoke();
                break;
            case "good":
                game.good.GetComponent<Button>().onClick.Invoke();
                break;
            case "record":
                game.record.GetComponent<Button>().onClick.Invoke();
                break;
            case "sound":
                SoundControl.Instance.ChangeSettingSound();
                break;
            case "music":
                SoundControl.Instance.ChangeaSettingMusic();
                break;
            case "snap":
                cmh.snap = !cmh.snap;
                break;
            case "banner":
                AndroidUnity.Instance.ShowAdBanner();
                break;
            case "nobanner":
                AndroidUnity.Instance.HideBanner();
                break;
            case "video":
                AndroidUnity.Instance.ShowVideoAd(() => Debug.Log("video callback"));
                // The activity's answer is delivered at once as the VideoCallback message.
                AndroidUnity.Instance.gameObject.SendMessage("VideoCallback");
                break;
            default:
                Console.WriteLine("unknown word: " + line);
                break;
        }
    }

    /// <summary>
    /// Prints the three texts, the names of the panels switched on by themselves (activeSelf,
    /// whatever their parents), the number of live birds and the timeScale.
    /// </summary>
    static void Status()
    {
        Gamecontrol game = Gamecontrol.Instance;
        GameObject[] panels = { game.PanelEndGame, game.PanelHighScore, game.PanelNote, game.record, game.good };
        Console.WriteLine("score {0} | {1} | {2} | panels: {3} | birds {4} | timeScale {5}", game.txtScore.text, game.txtHighScore.text, game.txtKill.text,
            string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name)), Object.FindObjectsOfType<BirdControl>().Length, Time.timeScale);
    }
}
