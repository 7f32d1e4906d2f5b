// The start: plays Unity's part and no more. It registers the menu (scene 0) and the chapters
// (scenes 1 to 3), builds each scene's objects in code with the references that Unity's scene files
// would hold, loads the menu and runs the commands typed on standard input (shared/JOBS.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from text. Register and Main set up the scene builders and the input loop.
/// Execute turns each command into engine frames, reflective calls or synthetic input. The private
/// builders below create each scene's objects when Engine.Load runs them.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set, Show and Serialized use these reflection flags so that private serialized fields can be
    /// reached as well as public ones.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main()
    {
        // Scene builders must be registered before Engine.Load(0) looks up Scenes[0]. The single
        // Frame afterwards sends Start and the first updates before any command is read.
        Register();
        Engine.Load(0);
        Engine.Frame();
        // Reads until end of input, where ReadLine returns null. Each line runs to completion,
        // including every frame it asks for, before the next line is read.
        for (string line; (line = Console.ReadLine()) != null;) Execute(line);
    }

    public static void Register()
    {
        Engine.Scenes[0] = Menu;
        for (int id = 1; id <= 3; id++)
        {
            // Copies the loop variable because a C# for loop shares one variable across
            // iterations. Without the copy, every lambda would see its final value, 4.
            int chapter = id;
            Engine.Scenes[id] = () => Chapter(chapter);
        }
    }

    /// <summary>
    /// Every failure is caught and printed as one error line, whether it is a missing word, a parse
    /// error or an exception thrown inside a called method. For reflective invocation the inner
    /// exception's message is shown.
    /// </summary>
    public static void Execute(string line)
    {
        // Repeated spaces are harmless because empty entries are dropped. No name can contain a
        // space, except an axis name.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // A blank line gives no words, so FirstOrDefault yields null and the line is ignored.
            switch (w.FirstOrDefault())
            {
                case null: break;
                case "frames": Frames(int.Parse(w[1])); break;
                // Converts seconds to frames at the current deltaTime, rounded. If deltaTime is
                // 0.02, wait 1.5 runs 75 frames, while wait 0.005 rounds to 0 and runs none.
                case "wait": Frames((int)Math.Round(Number(w[1]) / Time.deltaTime)); break;
                // Only call and touch check the EventSystem. Set, axis and goto work even while
                // input is disabled.
                case "call": if (InputOn()) Call(w); break;
                case "set": Set(w); break;
                // Everything between the command and the last word is the axis name. For example,
                // axis Mouse X 0.5 sets the axis "Mouse X" to 0.5.
                case "axis": Input.SetAxis(string.Join(" ", w[1..^1]), Number(w[^1])); break;
                case "touch": if (InputOn()) Touch(w); break;
                // Moves the object of the first CharacterScript found onto the named object's
                // position. Find also accepts an inactive target.
                case "goto": Object.FindObjectOfType<CharacterScript>().transform.position = Find(w[1]).transform.position; break;
                case "show": Show(Find(w[1])); break;
                // Prints the preferences file verbatim, or nothing when that file does not exist.
                case "prefs": Console.Write(File.Exists(PlayerPrefs.file) ? File.ReadAllText(PlayerPrefs.file) : ""); break;
                // Loads at once, unlike SceneManager.LoadScene, which only records the index for
                // the end of the frame. Awake and OnEnable run now, while Start waits for the next
                // frame.
                case "scene": Engine.Load(int.Parse(w[1])); break;
                default: Console.WriteLine("unknown command " + w[0]); break;
            }
        }
        catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
    }

    // An active object first, else one that waits inactive.
    public static GameObject Find(string name) => GameObject.Find(name) ??
        Engine.objects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>
    /// Uses the invariant culture so the decimal separator is always '.', whatever the machine's
    /// locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // Pointer input reaches the scene only while its EventSystem is enabled.
    static bool InputOn()
    {
        EventSystem events = Object.FindObjectOfType<EventSystem>();
        // With no EventSystem in the scene, input counts as on. Only an EventSystem that is
        // present but disabled blocks it.
        if (!events || events.enabled) return true;
        Console.WriteLine("input is disabled");
        return false;
    }

    static void Call(string[] w)
    {
        // Unlike Find, this reaches only active objects.
        GameObject target = GameObject.Find(w[1]) ?? throw new ArgumentException("no active object " + w[1]);
        foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>())
        {
            // Takes the first public method with that name whose parameter count equals the number
            // of remaining words. Scripts are searched in component order, and overloads with the
            // same count are not told apart.
            MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == w[2] && m.GetParameters().Length == w.Length - 3);
            if (method == null) continue;
            // Value converts each word to its parameter's type. The first script that matches
            // handles the call and ends the search.
            method.Invoke(script, method.GetParameters().Select((p, i) => Value(w[3 + i], p.ParameterType)).ToArray());
            return;
        }
        Console.WriteLine("no method " + w[2] + " on " + w[1]);
    }

    /// <summary>
    /// Writes a member given as Object Component.member. For example, set Player
    /// CharacterScript.runSpeed 7 assigns 7f to the private field that Chapter fills through
    /// Serialized.
    /// </summary>
    static void Set(string[] w)
    {
        string[] member = w[2].Split('.');
        // Matches the component by its exact type name, not a base type. With no match, First
        // throws and Execute prints the error.
        Component component = Find(w[1]).components.First(c => c.GetType().Name == member[0]);
        FieldInfo field = component.GetType().GetField(member[1], All);
        PropertyInfo property = component.GetType().GetProperty(member[1], All);
        // A field wins over a property of the same name. When neither exists, property is null and
        // the resulting exception is printed as an error.
        if (field != null) field.SetValue(component, Value(w[3], field.FieldType));
        else property.SetValue(component, Value(w[3], property.PropertyType));
    }

    /// <summary>
    /// Turns a command word into an argument. Names resolve through Find, inactive objects
    /// included, and a component type takes the first component of that type on the named object.
    /// Enums parse by member name, and anything else goes through Convert with the invariant
    /// culture, so "2.5" becomes 2.5f and "true" a bool.
    /// </summary>
    static object Value(string text, Type type) =>
        type == typeof(GameObject) ? Find(text) :
        typeof(Component).IsAssignableFrom(type) ? Find(text).components.First(type.IsInstanceOfType) :
        type.IsEnum ? Enum.Parse(type, text) :
        Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    static void Touch(string[] w)
    {
        // Both position and delta take the same two numbers. For example, touch Joystick drag 150
        // 100 gives position (150, 100) and delta (150, 100).
        var e = new PointerEventData { position = new Vector2(Number(w[3]), Number(w[4])), delta = new Vector2(Number(w[3]), Number(w[4])) };
        GameObject target = GameObject.Find(w[1]) ?? throw new ArgumentException("no active object " + w[1]);
        // Iterates a copy, so a handler may add or remove components safely during the loop. Each
        // component implementing the phase's interface receives the event, and an unknown phase
        // does nothing.
        foreach (Component c in target.components.ToList())
            switch (w[2])
            {
                case "down": (c as IPointerDownHandler)?.OnPointerDown(e); break;
                case "up": (c as IPointerUpHandler)?.OnPointerUp(e); break;
                case "begin": (c as IBeginDragHandler)?.OnBeginDrag(e); break;
                case "drag": (c as IDragHandler)?.OnDrag(e); break;
                case "end": (c as IEndDragHandler)?.OnEndDrag(e); break;
                case "click": (c as IPointerClickHandler)?.OnPointerClick(e); break;
            }
    }

    static void Show(GameObject g)
    {
        // Position and angles are printed in world space, and children are listed by name through
        // Format.
        Console.WriteLine($"{g.name}: active={g.activeInHierarchy} position={g.transform.position} angles={g.transform.eulerAngles} children={Format(g.transform.children)}");
        // Skips the first entry of the component list and prints each other component's fields and
        // parameterless properties.
        foreach (Component c in g.components.Skip(1))
        {
            var members = new List<string>();
            // Walks from the concrete type up to, but not including, Component. Members declared
            // on intermediate classes are listed too, each level only once because of
            // DeclaredOnly.
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (MemberInfo m in t.GetMembers(All | BindingFlags.DeclaredOnly).Where(m => !m.Name.Contains('<')))
                    if (m is FieldInfo f) members.Add(f.Name + "=" + Format(f.GetValue(c)));
                    else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0) members.Add(p.Name + "=" + Format(p.GetValue(c)));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", members));
        }
    }

    /// <summary>
    /// The cases are tested in order. String and IDictionary come before IEnumerable because both
    /// are enumerable. A destroyed engine object tests false and prints null, and floats keep at
    /// most three decimals, so 1/3 prints 0.333 and 2.5 prints 2.5.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        Object o => o ? o.name : "null",
        string s => "\"" + s + "\"",
        float or double => ((IFormattable)value).ToString("0.###", CultureInfo.InvariantCulture),
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + Format(d[k]))) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };

    // Scene building: what Unity's scene files hold.

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (!parent) return g;
        g.transform.parent = parent.transform;
        // A child starts at its parent's position, and At may then move it to absolute
        // coordinates.
        g.transform.position = parent.transform.position;
        return g;
    }

    static GameObject At(this GameObject g, float x, float z)
    {
        // Sets absolute coordinates on the ground plane with y = 0, replacing any position copied
        // from a parent.
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static GameObject Hidden(this GameObject g)
    {
        // Engine.Load enables only objects that are active in the hierarchy, so an object hidden
        // while its scene is built gets no Awake or OnEnable then.
        g.SetActive(false);
        return g;
    }

    static T Get<T>(this GameObject g) => g.GetComponent<T>();

    /// <summary>
    /// Fills a private field by name, as the Inspector would. A misspelt name leaves GetField
    /// returning null, and the call then throws.
    /// </summary>
    static void Serialized(object target, string field, object value) => target.GetType().GetField(field, All).SetValue(target, value);

    static AudioSource Sound(this GameObject g, float length, bool loop = false)
    {
        // Expects an AudioSource on the object already; every caller here adds one through Make.
        AudioSource source = g.Get<AudioSource>();
        source.clip = Clip(length);
        source.loop = loop;
        return source;
    }

    static AudioClip Clip(float length) => new AudioClip { name = "clip " + length + " s", length = length };

    static Image Picture(string name, GameObject parent, Color color)
    {
        Image image = Make(name, parent, typeof(RectTransform), typeof(Image)).Get<Image>();
        image.color = color;
        return image;
    }

    // A panel whose child 2 is the Image that the scripts fade.
    static GameObject Panel(string name)
    {
        // The order of these Make calls fixes the child indices: Title is 0, Button is 1 and the
        // opaque black Fade is 2.
        GameObject panel = Make(name, null, typeof(RectTransform)).Hidden();
        Make(name + "Title", panel);
        Make(name + "Button", panel);
        Picture(name + "Fade", panel, new Color(0, 0, 0, 1));
        return panel;
    }

    static void Options(GameManager manager, GameObject panel)
    {
        // The menu's options panel and each chapter's pause panel get the same four controls. The
        // music and ambience sources sit under the manager's object and loop 60-second clips.
        manager.lookUpRotateToggle = Make("LookUpToggle", panel, typeof(RectTransform), typeof(Toggle));
        manager.sensitivitySlider = Make("SensitivitySlider", panel, typeof(RectTransform), typeof(Slider));
        manager.musicValueSlider = Make("MusicSlider", panel, typeof(RectTransform), typeof(Slider));
        manager.soundValueSlider = Make("SoundSlider", panel, typeof(RectTransform), typeof(Slider));
        manager.MusicArray = new[] { Make("Music", manager.gameObject, typeof(AudioSource)).Sound(60, true) };
        manager.SoundsArray = new[] { Make("Ambience", manager.gameObject, typeof(AudioSource)).Sound(60, true) };
    }

    static void Menu()
    {
        GameObject camera = Make("MainCamera", null, typeof(Camera), typeof(AudioSource));
        // Tagged as a scene file would mark the menu's camera, which also carries a 0.2-second
        // sound.
        camera.tag = "MainCamera";
        camera.Sound(0.2f);
        Make("EventSystem", null, typeof(EventSystem));
        Make("ADS", null, typeof(ADS));

        MainMenu menu = Make("MainMenu", null, typeof(MainMenu)).Get<MainMenu>();
        menu.MainPanel = Make("MainPanel", null, typeof(RectTransform));
        menu.ChaptersPanel = Make("ChaptersPanel", null, typeof(RectTransform)).At(20, 0);
        menu.OptionsPanel = Make("OptionsPanel", null, typeof(RectTransform), typeof(OptionsScript));
        menu.PreviosNotFinished = Make("PreviousNotFinished", null, typeof(RectTransform)).Hidden();
        // Fields that have no public access are filled through Serialized.
        Serialized(menu, "PreviousNotFinishedWatchAds", Make("WatchAdButton", menu.PreviosNotFinished, typeof(RectTransform)));
        Serialized(menu, "PreviousNotFinishedText", Make("PreviousNotFinishedText", menu.PreviosNotFinished, typeof(Text)).Get<Text>());
        menu.AsyncLoader = Make("AsyncLoader", null, typeof(RectTransform)).Hidden();
        menu.asyncLoadSlider = Make("LoadSlider", menu.AsyncLoader, typeof(RectTransform), typeof(Slider)).Get<Slider>();
        Rotator spinner = Make("LoadingIcon", menu.AsyncLoader, typeof(RectTransform), typeof(Rotator)).Get<Rotator>();
        // isUI and speed are set by reflection as well, so the loading icon spins at speed 10.
        Serialized(spinner, "isUI", true);
        Serialized(spinner, "speed", 10f);
        // The fade image starts as black with alpha 0, so it is fully transparent.
        menu.FadePanel = Picture("FadePanel", null, new Color(0, 0, 0, 0)).gameObject;
        menu.version = Make("Version", null, typeof(Text)).Get<Text>();
        menu.version.text = "1.1";
        menu.whatIsNewPanel = Make("WhatIsNewPanel", null, typeof(RectTransform)).Hidden();

        GameManager manager = Make("GameManager", null, typeof(GameManager)).Get<GameManager>();
        // Marks this manager as the menu's. A chapter's manager sets CurrentChapterID instead.
        manager.isMainMenu = true;
        Options(manager, menu.OptionsPanel);
        manager.InnerVoice = Make("InnerVoiceAudio", manager.gameObject, typeof(AudioSource)).Sound(2);
    }

    static void Chapter(int id)
    {
        Make("EventSystem", null, typeof(EventSystem));
        // In a chapter, a single object carries GameManager, ADS and OptionsScript, while the menu
        // spreads them over separate objects.
        GameManager manager = Make("GameManager", null, typeof(GameManager), typeof(ADS), typeof(OptionsScript)).Get<GameManager>();
        manager.CurrentChapterID = id;
        manager.health = 3;
        manager.pausePanel = Make("PausePanel", null, typeof(RectTransform)).Hidden();
        Options(manager, manager.pausePanel);
        manager.pauseButton = Make("PauseButton", null, typeof(RectTransform));
        manager.FadePanel = Picture("FadePanel", null, new Color(0, 0, 0, 0)).gameObject;
        // The black panel exists, but its Image is disabled.
        Picture("BlackPanelAlways", null, new Color(0, 0, 0, 1)).enabled = false;
        // Both panels are built by Panel, so they start hidden with an opaque fade image as child
        // 2.
        manager.minusHealthPanel = Panel("MinusHealthPanel");
        manager.loosePanel = Panel("LosePanel");
        manager.additionalLifePanel = Make("ExtraLifePanel", null, typeof(RectTransform)).Hidden();
        Picture("ExtraLifeTimer", manager.additionalLifePanel, new Color(1, 1, 1, 1));
        Make("ExtraLifeAdButton", manager.additionalLifePanel, typeof(RectTransform));
        manager.rateUsPanel = Make("RateUsPanel", null, typeof(RectTransform), typeof(RateUs)).Hidden();
        manager.counter = Make("Counter", null, typeof(Text)).Get<Text>();
        manager.veinsImage = Picture("Veins", null, new Color(1, 1, 1, 0));
        // Three hearts, matching the starting health of 3.
        manager.healthIcons = new[] { 1, 2, 3 }.Select(i => Make("Heart" + i, null, typeof(RectTransform), typeof(Animator))).ToArray();
        manager.toBeContinued = Make("ToBeContinued", null, typeof(Text)).Get<Text>();
        manager.toBeContinued.color = new Color(1, 1, 1, 0);
        manager.openDoorButton = Make("OpenDoorButton", null, typeof(RectTransform)).Hidden();
        manager.SkipButton = Make("SkipButton", null, typeof(RectTransform));
        manager.radarToDoor = Make("Radar", null).Hidden();
        Make("RadarArrow", manager.radarToDoor);
        manager.exitDoor = Make("ExitDoor", null, typeof(Animator)).At(0, 108);
        GameObject exit = Make("Exit", null, typeof(SphereCollider)).At(0, 110);
        exit.tag = "Exit";
        manager.exit = exit.transform;
        manager.firstRoom = Make("FirstRoomTrigger", null, typeof(SphereCollider));
        manager.firstRoom.Get<SphereCollider>().radius = 10;

        manager.SoulsContainer = Make("Souls", null);
        // Five soul positions as (x, z) rows: Soul1 at (0, 20) through Soul5 at (20, 40).
        float[,] souls = { { 0, 20 }, { 15, 25 }, { -15, 25 }, { 0, 40 }, { 20, 40 } };
        for (int i = 0; i < souls.GetLength(0); i++)
        {
            // At replaces the container position that Make copied, so each soul sits at absolute
            // coordinates. Each soul is tagged Pickable and gets a 0.3-second sound.
            GameObject soul = Make("Soul" + (i + 1), manager.SoulsContainer, typeof(SphereCollider), typeof(AudioSource)).At(souls[i, 0], souls[i, 1]);
            soul.tag = "Pickable";
            soul.Sound(0.3f);
            Make(soul.name + "Light", soul);
            Make(soul.name + "Body", soul);
        }
        // The global:: prefix is needed because the Bonus method inside Host hides the Bonus
        // type's name.
        manager.BonusOne = Bonus("BonusVisible", global::Bonus.Type.EnemyVisible);
        manager.BonusTwo = Bonus("BonusStun", global::Bonus.Type.EnemyStunned);

        VirtualJoystick joystick = Make("Joystick", null, typeof(RectTransform), typeof(VirtualJoystick)).Get<VirtualJoystick>();
        // Placed at screen point (100, 100), which VirtualJoystick measures touches against.
        joystick.transform.position = new Vector3(100, 100, 0);
        manager.lookPanel = Make("LookPanel", null, typeof(RectTransform), typeof(LookInput));
        manager.deadVisibleOff = new[] { joystick.gameObject, manager.lookPanel, manager.pauseButton, manager.counter.gameObject };

        // Having the Rigidbody makes the player's sphere the one whose overlaps the engine reports
        // as triggers.
        GameObject player = Make("Player", null, typeof(CharacterScript), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource));
        player.Sound(0.5f, true);
        CharacterScript character = player.Get<CharacterScript>();
        GameObject view = Make("PlayerCamera", player, typeof(Camera));
        // In chapters, the player's child camera carries the MainCamera tag.
        view.tag = "MainCamera";
        Serialized(character, "mainCam", view.Get<Camera>());
        Camera map = Make("MapCamera", player, typeof(Camera)).Get<Camera>();
        map.orthographicSize = 8;
        Serialized(character, "mapCam", map);
        // Run speed 5 and walk speed 3 are private fields, set as the Inspector would.
        Serialized(character, "runSpeed", 5f);
        Serialized(character, "walkSpeed", 3f);

        Transform[] wayPoints = { Make("Waypoint1", null).At(0, 90).transform, Make("Waypoint2", null).At(40, 90).transform, Make("Waypoint3", null).At(-30, 80).transform };
        // Both enemies share the same three waypoints and start at (0, 70) and (40, 70).
        manager.enemyArray = new[] { Enemy("Enemy1", 0, 70, player, wayPoints), Enemy("Enemy2", 40, 70, player, wayPoints) };
        Door door = Door("Door", -6, false);
        // The locked door is built, but only the unlocked one is kept and passed to the tutorial.
        Door("LockedDoor", 6, true);

        InnerVoice voice = Make("InnerVoice", null, typeof(InnerVoice), typeof(AudioSource)).Get<InnerVoice>();
        manager.InnerVoice = voice.gameObject.Get<AudioSource>();
        Serialized(voice, "Subs", Make("Subs", null, typeof(Text)));
        // These are the default lines, whose second line calls manager.ActiveGame. Chapter 1
        // replaces the list in Tutorial.
        voice.audioAndSubs = new List<AudioAndSubs> { Phrase("Where am I?", false), Phrase("I have to get out of here.", false, manager.ActiveGame) };

        Rotator world = Make("World", null, typeof(Rotator)).Get<Rotator>();
        Serialized(world, "speed", 10f);
        // A separate body with PlayerMovement reads the same joystick.
        Make("Pusher", null, typeof(Rigidbody), typeof(PlayerMovement)).Get<PlayerMovement>().joystick = joystick;

        // The tutorial is built last because it disables the door and hides the counter created
        // above.
        if (id == 1) Tutorial(manager, voice, door);
    }

    static GameObject Bonus(string name, Bonus.Type type)
    {
        // Both bonus prefabs stay hidden, with a Time of 3.
        GameObject prefab = Make(name, null, typeof(Bonus), typeof(SphereCollider)).Hidden();
        prefab.Get<Bonus>().BonusType = type;
        prefab.Get<Bonus>().Time = 3;
        Make(name + "Light", prefab);
        return prefab;
    }

    static Enemy Enemy(string name, float x, float z, GameObject player, Transform[] wayPoints)
    {
        // Each enemy has a NavMeshAgent, a radius-1 sphere and a looping 3-second sound.
        GameObject g = Make(name, null, typeof(Enemy), typeof(NavMeshAgent), typeof(SphereCollider), typeof(AudioSource)).At(x, z);
        g.Sound(3, true);
        g.Get<SphereCollider>().radius = 1;
        Make(name + "Marker", g).Hidden();
        Make(name + "Body", g, typeof(Animator), typeof(Camera));
        Enemy enemy = g.Get<Enemy>();
        enemy.movementSpeed = 4;
        // The death clip lasts 1 second and the breathing clip 3 seconds.
        enemy.Dead = Clip(1);
        enemy.Breath = Clip(3);
        Serialized(enemy, "wayPoints", wayPoints);
        Serialized(enemy, "player", player.transform);
        return enemy;
    }

    // A door with a trigger on each side, named by the side index that its animation takes.
    static Door Door(string name, float x, bool locked)
    {
        GameObject g = Make(name, null, typeof(Door), typeof(Animator), typeof(AudioSource)).At(x, 0);
        foreach (string side in new[] { "1", "2" })
        {
            // Side 1 sits at z -1 and side 2 at z 1, both at the door's x, each a radius-1 sphere
            // tagged Door.
            GameObject trigger = Make(side, g, typeof(SphereCollider)).At(x, side == "1" ? -1 : 1);
            trigger.tag = "Door";
            trigger.Get<SphereCollider>().radius = 1;
        }
        Door door = g.Get<Door>();
        door.Opened = Clip(1);
        door.Closed = Clip(1);
        // The private closed field takes the locked flag, which is true only for LockedDoor.
        Serialized(door, "closed", locked);
        return door;
    }

    static AudioAndSubs Phrase(string sub, bool eventInStart, params UnityAction[] calls)
    {
        // Each phrase gets a 2-second clip and a fresh UnityEvent. AddListener keeps the given
        // order, so Invoke calls the listeners left to right.
        var phrase = new AudioAndSubs { audio = Clip(2), sub = sub, eventInStart = eventInStart, Event = new UnityEvent() };
        foreach (UnityAction call in calls) phrase.Event.AddListener(call);
        return phrase;
    }

    // Walk into the trigger, look back at the target, open the door, then the enemy wakes.
    static void Tutorial(GameManager manager, InnerVoice voice, Door door)
    {
        Tutorial tutorial = Make("Tutorial", null, typeof(Tutorial)).Get<Tutorial>();
        tutorial.TutorialUI = Make("TutorialUI", null, typeof(RectTransform)).Hidden();
        tutorial.handUI = Make("Hand", tutorial.TutorialUI, typeof(RectTransform), typeof(Animator));
        GameObject[] hints = { Make("MoveHint", tutorial.TutorialUI).Hidden(), Make("LookHint", tutorial.TutorialUI).Hidden(), Make("DoorHint", tutorial.TutorialUI).Hidden() };
        // The walk trigger at (0, 5) is active, while the look target at z -30 and the door arrow
        // at x -6 start hidden.
        GameObject trigger = Make("TutorialTrigger", null, typeof(SphereCollider)).At(0, 5);
        GameObject target = Make("LookTarget", null, typeof(SphereCollider)).At(0, -30).Hidden();
        target.Get<SphereCollider>().radius = 2;
        GameObject arrow = Make("DoorArrow", null).At(-6, 0).Hidden();
        tutorial.triggers = new List<GameObject> { trigger, target, arrow };
        foreach (GameObject t in tutorial.triggers) t.tag = "Tutorial";
        // The door script starts disabled and the counter hidden. The third phrase hands the door
        // to ActivateDoor, and the fourth shows the counter through ActivateHUD.
        door.enabled = false;
        manager.counter.gameObject.SetActive(false);
        // Replaces the chapter's default lines. Hints are used by index in the same order as
        // SetStateHud 1 to 3, and only the last phrase calls ActiveGame.
        voice.audioAndSubs = new List<AudioAndSubs>
        {
            Phrase("I can walk.", true, tutorial.Stop, tutorial.DisableInput, () => tutorial.TutorialShow(hints[0]), () => tutorial.SetStateHud(1), tutorial.Movement),
            Phrase("Something is behind me.", true, tutorial.DisableInput, () => tutorial.TutorialShow(hints[1]), () => tutorial.SetStateHud(2), tutorial.Rotation),
            Phrase("That door opens.", true, () => tutorial.ActivateDoor(door), tutorial.COD, () => tutorial.TutorialShow(hints[2]), () => tutorial.SetStateHud(3)),
            Phrase("Something woke up.", true, tutorial.Resume, () => tutorial.ActivateEnemy(manager.enemyArray[0]), () => tutorial.ActivateHUD(manager.counter.gameObject)),
            Phrase("I must gather the souls.", false, tutorial.stopCor, () => tutorial.DestroyObject(tutorial.TutorialUI), manager.ActiveGame),
        };
    }
}
