// The start: plays the engine's part. It builds the scenes as the engine would load them from
// their scene files, steps frames, and turns typed lines into what a player's touch, the physics,
// the animator or the messaging service would deliver.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Firebase.Messaging;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Start
{
    /// <summary>
    /// The loop ends when ReadLine returns null at the end of input.
    /// </summary>
    public static void Main()
    {
        Begin();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// LoadScene only marks Loading as pending; Step(0) applies it with no game time passing,
    /// building and awakening the Loading objects, whose Start waits for the next step.
    /// </summary>
    public static void Begin()
    {
        SceneManager.scenes["Loading"] = () =>
        {
            // Created before Loading, so each engine pass reaches firebase first.
            firebase services = Script<firebase>("firebase");
            services.gameNameText = Child(services, "gameNameText", typeof(Text));
            services.gameIdentifierText = Child(services, "gameIdentifierText", typeof(Text));
            Script<Loading>("Loading");
        };
        SceneManager.scenes["MainScene"] = () =>
        {
            MainMenu menu = Script<MainMenu>("MainMenu");
            Fill(menu);
            // Fill creates its objects active, so these start switched off.
            Hide(menu.RateUsPanel, menu.ExitPanel, menu.BonusPanel, menu.soundOff);
        };
        SceneManager.scenes["LevelSelect"] = () => Script<LevelSelect>("LevelSelect");
        SceneManager.scenes["GamePlay"] = GamePlayScene;
        SceneManager.LoadScene("Loading");
        Engine.Step(0);
    }

    static void GamePlayScene()
    {
        PopupWindow popup = Script<PopupWindow>("PopupWindow");
        // taskEnemyCountIndex keeps its default 0.
        popup.carsToBeDestroyedIndex = 1;
        popup.taskEnemyCheckPointIndex = 20;
        Fill(popup);
        Hide(popup.LevelCompletePanel);

        GamePlay play = Script<GamePlay>("GamePlay");
        // Marker i sits at (10i, 5, -10) with Euler angles (20, 15i, 0), so CameraPosition3 is at
        // (30, 5, -10).
        play.CameraPosition = Enumerable.Range(1, 13).Select(i => new GameObject("CameraPosition" + i)
        {
            transform = { position = new Vector3(i * 10, 5, -10), rotation = Quaternion.Euler(new Vector3(20, i * 15, 0)) }
        }).ToArray();
        play.BeforeViewCamera = new GameObject("BeforeViewCamera", typeof(Camera));
        Hide(play.BeforeViewCamera);
        // Fill only touches null fields, so the markers and camera set above survive it.
        Fill(play);

        // The Collider is what touch and leave pass when Player is named second.
        GameObject player = new GameObject("Player", typeof(Animator), typeof(PlayerRampage), typeof(PlayerCollisionCheck),
            typeof(HitSounds), typeof(vThirdPersonMotor), typeof(Collider)) { tag = "Player" };
        // While disabled, the motor gets no Start or Update until something enables it, as
        // PopupWindow.PlayerSettings does.
        player.GetComponent<vThirdPersonMotor>().enabled = false;
        PlayerRampage rampage = player.GetComponent<PlayerRampage>();
        // Set before Fill, so it is not replaced by a child's Animator.
        rampage.animator = player.GetComponent<Animator>();
        Fill(rampage);
        Hide(rampage.prefab, rampage.fireAttack, rampage.MagicAttackPrefab, rampage.GroundDestroyPrefab);
        // Each sound object gets an AudioSource named after it, so playing one logs e.g. "sound
        // laserSound at (0, 0, 0)".
        foreach (GameObject sound in new[] { rampage.objectColSound, rampage.fireAttackSound, rampage.laserSound, rampage.groundDestroySound })
        {
            sound.AddComponent(typeof(AudioSource));
        }
        Fill(player.GetComponent<HitSounds>());

        GameManager manager = Script<GameManager>("GameManager");
        manager.Player = player;
        manager.animat = rampage.animator;
        Fill(manager);
        // For "2", MainEffect2, EffectLeftHand2 and EffectHand2 move under EffectParent2, so
        // hiding a parent hides its whole group.
        foreach (string n in new[] { "", "2", "3", "4" })
        {
            foreach (string effect in new[] { "MainEffect", "EffectLeftHand", "EffectHand" })
            {
                Field(manager, effect + n).transform.parent = Field(manager, "EffectParent" + n).transform;
            }
            Hide(Field(manager, "MainEffect" + n));
        }
        Fill(Script<HUDController>("HUDController"));

        // Camera.main finds this camera by its tag; sounds played there log (0, 3, -6).
        new GameObject("MainCamera", typeof(Camera)) { tag = "MainCamera", transform = { position = new Vector3(0, 3, -6) } };
        EnemyAttackks enemy = Script<EnemyAttackks>("Enemy", typeof(Animator));
        enemy.Enemy = enemy.gameObject;
        enemy.animat = enemy.GetComponent<Animator>();
        Fill(enemy);
        Hide(enemy.specialAttack, enemy.handPrefab);
        // Object i of each kind sits at (5i, 0, z), so Car2 is at (10, 0, 20).
        foreach (var (name, tag, z) in new[] { ("Hydrant", "hydrant", 10), ("Car", "vehicle", 20), ("CheckPoint", "CheckPoint", 30) })
        {
            for (int i = 1; i <= 2; i++)
            {
                new GameObject(name + i, typeof(Rigidbody), typeof(Collider)) { tag = tag, transform = { position = new Vector3(i * 5, 0, z) } };
            }
        }
    }

    static T Script<T>(string name, params Type[] more) where T : Component
    {
        // T comes right after the Transform, before any extra types.
        return new GameObject(name, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    }

    /// <summary>
    /// Children share the owner's active state, its survival across scene loads and its
    /// destruction.
    /// </summary>
    static GameObject Child(Component owner, string name, params Type[] types)
    {
        return new GameObject(name, types) { transform = { parent = owner.transform } };
    }

    static GameObject Field(Component owner, string name) => (GameObject)owner.GetType().GetField(name).GetValue(owner);

    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject g in objects)
        {
            g.SetActive(false);
        }
    }

    // Gives each unset public field an object named after it, as the scene would hand it in.
    static void Fill(Component owner)
    {
        // Value-typed fields are never null; null fields of types not matched below stay null.
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(owner) == null))
        {
            if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(owner, Child(owner, f.Name));
            }
            else if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(owner, new AudioClip { name = f.Name });
            }
            else if (f.FieldType.IsSubclassOf(typeof(Component)))
            {
                // Child adds the Transform first, so components[1] is the field's component: a
                // Text field healthText gets a child healthText holding a Text.
                f.SetValue(owner, Child(owner, f.Name, f.FieldType).components[1]);
            }
        }
    }

    public static GameObject Find(string name)
    {
        // Destroyed objects have left Engine.objects, so naming one prints "error: no object ...".
        return Engine.objects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);
    }

    public static void Run(string line)
    {
        // Repeated spaces are dropped, and a blank line does nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        // Any failure prints "error: ..." and input goes on.
        try
        {
            switch (w[0])
            {
                case "wait":
                    // "wait 2.1" runs 105 steps of 0.02 s; each step adds 0.02 times
                    // Time.timeScale of game time, so at scale 0 game time stands still.
                    for (int i = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) / 0.02); i > 0; i--)
                    {
                        Engine.Step(0.02f);
                    }
                    break;
                case "click":
                    // A fourth word becomes an int when it parses, else a string; with no fourth
                    // word the argument is null.
                    Find(w[1]).SendMessage(w[2], w.Length < 4 ? null : int.TryParse(w[3], out int n) ? n : w[3]);
                    break;
                case "touch":
                    Find(w[1]).SendMessage("OnTriggerEnter", Find(w[2]).GetComponent<Collider>());
                    break;
                case "leave":
                    Find(w[1]).SendMessage("OnTriggerExit", Find(w[2]).GetComponent<Collider>());
                    break;
                case "hit":
                    Find(w[1]).SendMessage("OnCollisionEnter", new Collision { gameObject = Find(w[2]) });
                    break;
                case "press":
                    // The button counts as down for the next frame only, so exactly one later
                    // step's Update sees it.
                    CrossPlatformInputManager.SetButtonDown(w[1]);
                    break;
                case "anim":
                    Find(w[1]).GetComponent<Animator>().Play(w[2], w.Length > 3 ? int.Parse(w[3]) : 0);
                    break;
                case "set":
                case "get":
                    // Words after the member name are rejoined with spaces, so a value may hold
                    // spaces.
                    Member(Find(w[1]), w[2], w[0] == "set" ? string.Join(" ", w.Skip(3)) : null);
                    break;
                case "push":
                    // "push Hello World level=3" sends title Hello, body World and data level=3;
                    // every later word needs an '='.
                    FirebaseMessaging.Receive(new FirebaseMessage
                    {
                        Notification = new FirebaseNotification { Title = w[1], Body = w[2] },
                        From = "/topics/TestTopic",
                        Data = w.Skip(3).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1])
                    });
                    break;
                case "token":
                    FirebaseMessaging.ReceiveToken(w[1]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("error: unknown command " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static void Member(GameObject g, string name, string value)
    {
        // A name found on two components reaches only the earlier one.
        Component c = g.components.FirstOrDefault(x => x.GetType().GetMember(name).Length > 0) ?? throw new ArgumentException("no member " + name);
        MemberInfo m = c.GetType().GetMember(name)[0];
        FieldInfo f = m as FieldInfo;
        PropertyInfo p = m as PropertyInfo;
        if (value != null)
        {
            // Converted with invariant culture: "set Player currentHealth 50" stores 50f.
            object v = Convert.ChangeType(value, f?.FieldType ?? p.PropertyType, CultureInfo.InvariantCulture);
            f?.SetValue(c, v);
            p?.SetValue(c, v);
        }
        // Set and get both print "name = value" afterwards.
        Console.WriteLine(name + " = " + (f != null ? f.GetValue(c) : p.GetValue(c)));
    }

    static void Show()
    {
        // Scene, game time to two decimals and all saved PlayerPrefs entries.
        Console.WriteLine(SceneManager.current + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s; saved "
            + string.Join(", ", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value)));
        // One line per active object in creation order, with its position unless at the origin,
        // e.g. "Car2 at (10, 0, 20)".
        foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
        {
            string seen = g.name + (g.transform.position.Equals(default(Vector3)) ? "" : " at " + g.transform.position);
            foreach (Component c in g.components)
            {
                // A disabled script shows as its type name plus " off".
                seen += c switch
                {
                    Text t => " \"" + t.text + "\"",
                    Button b => b.interactable ? " button on" : " button off",
                    Image i => " fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture),
                    Animator a when a.states.Count > 0 => " playing " + string.Join(",", a.states.Values),
                    Camera cam => cam.enabled ? " camera on" : " camera off",
                    MonoBehaviour b when !b.enabled => " " + b.GetType().Name + " off",
                    _ => ""
                };
            }
            Console.WriteLine(seen);
        }
    }
}
