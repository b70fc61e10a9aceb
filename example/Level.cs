/*
 * Builds the whole level in code and lets a host drive it one text command at a time. Load
 * registers Build as scene 0 once and has Engine build it. Build creates the HUD labels, an
 * inactive group of prefabs, the player, eleven rooms joined by passage triggers, and the Game
 * object whose scripts it wires through Set; Game stays inactive until the play command. Command
 * splits a line and dispatches it: wait, walk and call advance the engine by frames, while key,
 * hover and play only change state for the next frame. Show and Describe print the state of every
 * object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using DalleDex;

/// <summary>
/// Builds the level in code, as the engine's scene would, and runs the host's commands on it.
/// </summary>
public static class Level
{
    public static void Load()
    {
        // Build is registered only on the first call, so a later Load or a scene reload through
        // Engine.scenes rebuilds the same level instead of adding a second builder; Engine.Load(0)
        // clears all objects before running it.
        if (Engine.scenes.Count == 0)
        {
            Engine.scenes.Add(Build);
        }
        Engine.Load(0);
    }

    public static GameObject Find(string name)
    {
        // Returns the first match in creation order, inactive objects included, or null. Names
        // repeated in each room, such as Door or Enemys, therefore give room 0's object.
        return Engine.objects.FirstOrDefault(o => o.name == name);
    }

    // Sets a script's fields by name, private ones included, as the scene's inspector values do.
    public static T Set<T>(T script, params object[] fields)
    {
        // The arguments alternate name and value, so Set(s, "Game", game, "Prefab", bomb) sets two
        // fields. An odd count throws at fields[i + 1]. A name that typeof(T) lacks makes GetField
        // return null, so SetValue throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, fields[i + 1]);
        }
        return script;
    }

    /// <summary>
    /// Parents the object first and then sets position and scale as local values, so x, y and z are
    /// offsets from the parent; a null parent leaves the object at the root. size scales all three
    /// axes alike, and Engine takes half of it as a collider's radius.
    /// </summary>
    static GameObject New(string name, GameObject parent, float x = 0, float y = 0, float z = 0, float size = 1, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, z);
        o.transform.localScale = new Vector3(size, size, size);
        return o;
    }

    static GameObject Label(string name, GameObject parent, string text, bool on = true)
    {
        var o = New(name, parent);
        o.AddComponent<Text>().text = text;
        o.SetActive(on);
        return o;
    }

    /// <summary>
    /// Engine sends OnTriggerEnter and OnTriggerExit to the object's scripts when this collider
    /// overlaps another one. The reach is half the size given to New: for example, 4 for a passage
    /// of size 8.
    /// </summary>
    static GameObject Trigger(GameObject o)
    {
        o.AddComponent<Collider>().isTrigger = true;
        return o;
    }

    static void Build()
    {
        // The level starts with the cursor hidden and locked; Show reports both.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        var hud = New("HUD", null);
        var runMeter = New("Run_Meter", hud);
        runMeter.AddComponent<Image>().fillAmount = 1;
        var hpBar = New("HP_Bar", hud);
        hpBar.AddComponent<Image>();
        var score = Label("Score", hud, "Score: 0 \\ 15");
        var level = Label("LeveL", hud, "LeveL 1");
        var clock = Label("Timer", hud, "01:00");
        var fps = Label("FPS", hud, "60 FPS");
        var pause = Label("Pause", hud, "Pause", false);
        var over = Label("Game_Over", hud, "Game over", false);
        // The final labels are children of Game_Over, so they are active in the hierarchy only
        // while it is.
        var finalScore = Label("Final_Score", over, "");
        var finalLevel = Label("Final_LeveL", over, "");
        var complete = Label("Complete", hud, "Game complete", false);
        var textUp = Label("Text_Up", hud, "E: take", false);
        var textDrop = Label("Text_Drop", hud, "E: throw, right mouse: kick", false);
        var icon = New("Pickup_Icon", hud, 0, 500);
        New("Icon", icon);

        // Prefabs stays inactive, so the pickup, bomb and door sound under it never start or
        // trigger. Instantiate copies take the original's own active flag and no parent, so the
        // copies do run.
        var prefabs = New("Prefabs", null);
        prefabs.SetActive(false);
        var pickup = Trigger(New("Pickup", prefabs));
        pickup.AddComponent<Trigger_LeveL_UP>();
        // Size 0.05 gives a radius of 0.025. With the player's controller radius of 0.5, the two
        // meet only when their centres are under 0.525 apart.
        var bomb = Trigger(New("Bomb", prefabs, size: 0.05f));
        bomb.AddComponent<Boom>();
        bomb.AddComponent<Wave>();
        var doorSound = New("Door_Sound", prefabs);
        doorSound.AddComponent<AudioSource>().clip = new AudioClip("Door", 1);

        // Boom and Trigger_LeveL_UP test for this tag, and the CharacterController is the player's
        // collider for their triggers.
        var player = New("Player", null, tag: "Player");
        player.AddComponent<CharacterController>();
        player.AddComponent<FirstPersonController>();
        var camera = player.AddComponent<Camera>();
        player.AddComponent<AudioListener>();
        player.AddComponent<Animation>();
        player.AddComponent<ScreenSpaceAmbientObscurance>();
        player.AddComponent<ScreenSpaceAmbientOcclusion>();
        var carry = player.AddComponent<Move_Object>();
        carry.Сamera = camera;
        // The carry point sits at offset (0, 0.5, 1.5) from the player and follows the player's
        // position as a child.
        carry.Point_Object_Move = New("Carry_Point", player, 0, 0.5f, 1.5f).transform;
        carry.Text_Up = textUp;
        carry.Text_Drop = textDrop;
        player.AddComponent<Optimum>().Scamera = camera;

        var game = New("Game", null);
        var rooms = new GameObject[11];
        var spawns = new GameObject[11];
        // Room i and its spawn point sit at z = 40i, so room 10 is at 400. Each door is 19 units
        // before its room, at 40i − 19.
        for (int i = 0; i < rooms.Length; i++)
        {
            float z = 40 * i;
            rooms[i] = New("Room_" + i, null, 0, 0, z);
            spawns[i] = New("Spawn_Point_" + i, null, 0, 0, z);
            var door = New("Door", rooms[i], 0, 0, -19);
            door.AddComponent<Animation>();
            var enemies = New("Enemys", rooms[i]);
            // The enemy group starts inactive, so its Spawner's Spawn_Boom does not Start until
            // the group is switched on.
            enemies.SetActive(false);
            Set(New("Spawner", enemies, 15, 0, -10).AddComponent<Spawn_Boom>(), "Game", game, "Prefab", bomb);
            var points = New("Points", rooms[i]);
            New("Point_1", points, -4, 0, 8);
            New("Point_2", points, 4, 0, 8);
            var room = rooms[i].AddComponent<Room>();
            room.Door = door;
            room.Enemys = enemies;
            room.Spawn_Levels_Up = points.transform;
            room.Objects = New("Objects", rooms[i]);
            // Only room 0 has Deactive false.
            room.Deactive = i > 0;
            room._prefabUpScore = pickup;
            if (i > 0)
            {
                // Passage i is a trigger of radius 4 at z = 40i − 20, midway between rooms i − 1
                // and i. Rooms 1 to 10 each get one, ten in all.
                Set(Trigger(New("Passage_" + i, null, 0, 0, z - 20, 8)).AddComponent<Optimal>(), "Room", rooms[i - 1], "Room_Next", rooms[i], "Sound", doorSound);
            }
        }

        // The box is kinematic, so Engine's Simulate leaves it in place while isKinematic stays
        // true.
        var box = New("Box", null, 0, 0, 2, tag: "block");
        box.AddComponent<Collider>();
        box.AddComponent<Rigidbody>().isKinematic = true;
        box.AddComponent<Object_kick>().Box = true;
        box.AddComponent<Box_Crash>();
        New("Wall", null, 5, 0, 3, 2, "Wall").AddComponent<Collider>();
        // Fall_Out is a sphere of radius 950 centred 1000 below z 200, so its top reaches y −50.
        // Level, next, has radius 300 around z 200, so it spans z −100 to 500 and covers every
        // room from 0 to 400.
        Trigger(New("Fall_Out", null, 0, -1000, 200, 1900)).AddComponent<Teleport_To_Spawn>().Point = spawns[0].transform;
        Set(Trigger(New("Level", null, 0, 0, 200, 600)).AddComponent<out_Level>(), "Target", spawns[0].transform, "Player", player);

        game.AddComponent<AudioSource>().clip = new AudioClip("LeveL_Up", 1);
        var sound = New("Sound", game).AddComponent<AudioSource>();
        sound.clip = new AudioClip("Pickup", 0.5f);
        Set(game.AddComponent<UI_RUN>(), "Sound", sound.gameObject, "UI", runMeter, "UI_HP", hpBar, "Player", player, "UI_Level", score, "I", sound);
        Set(game.AddComponent<Timer>(), "UI", complete, "UI_Game_Over", over, "UI_Text", clock, "UI_FPS", fps, "Minutes", 1, "Player", player,
            "Camera", player, "UI_Text_Score", finalScore, "UI_Text_LeveL", finalLevel);
        // Rooms gets rooms 1 to 10 only, Spawn_Points gets all eleven spawns, and Main_Points is
        // room 0's pair of points.
        Set(game.AddComponent<Spawn_LeveL_UP>(), "_spawnCenterFor3DUI", icon, "UI", game, "UI_Level", level, "Main_Points", rooms[0].GetComponent<Room>().Spawn_Levels_Up,
            "Prefab", pickup, "Rooms", rooms.Skip(1).ToArray(), "Spawn_Points", spawns, "Player", player, "_uiPause", pause);
        // Game is switched off after wiring, so none of its scripts Start until play activates it;
        // Engine starts them in the next frame.
        game.SetActive(false);

        New("Sun", null).AddComponent<Sun>();
        var music = New("Music", null);
        music.AddComponent<AudioSource>();
        music.AddComponent<MUS>().I = music;
        Set(music.AddComponent<Music>(), "Musics", new[] { new AudioClip("Track_1", 3), new AudioClip("Track_2", 3) });
        var button = New("Play_Button", null);
        button.AddComponent<AudioSource>();
        var onMouse = button.AddComponent<OnMouse>();
        onMouse.OnButton = new AudioClip("Hover", 0.3f);
        onMouse.Click = new AudioClip("Click", 0.3f);
        var screen = New("Screen", null).AddComponent<Sreen>();
        screen.W = 1280;
        screen.H = 720;
        screen.PR = 60;
    }

    public static void Run(float seconds)
    {
        // Runs whole frames of Engine.Step (0.02 s), with the count rounded to the nearest whole
        // number: wait 1 gives 50 frames, and zero or a negative time gives none. Time.timeScale
        // changes the game time each frame adds, not the count.
        for (int i = (int)Math.Round(seconds / Engine.Step); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    // What the first-person controller does when it is on: the player moves there; then one frame.
    public static void Walk(Vector3 to)
    {
        var controller = Find("Player").GetComponent<FirstPersonController>();
        // When the controller is off, the player stays put and only the frame runs. The move is a
        // jump, so Engine checks overlaps only at the new place and never at triggers along the
        // way.
        if (controller.enabled)
        {
            controller.transform.position = to;
        }
        Engine.Frame();
    }

    // A button's click: the public method without parameters on the first object that has it; then one frame.
    public static void Call(string method)
    {
        // Searches every object, inactive ones too, in creation order, and matches public methods
        // without parameters only. Engine.Send then invokes the method even if its object is
        // inactive.
        var script = Engine.objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(s => s.GetType().GetMethod(method, Type.EmptyTypes) != null);
        if (script == null)
        {
            Console.WriteLine("no object has " + method);
            return;
        }
        Engine.Send(script, method);
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // Empty entries are dropped, so a blank line gives an empty array and the null case does
        // nothing. Missing arguments throw to the caller.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are parsed with the invariant culture, so 1.5 reads the same on every locale.
        Func<int, float> f = i => float.Parse(a[i], CultureInfo.InvariantCulture);
        switch (a.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                Run(f(1));
                break;
            case "key":
                // The name must match a KeyCode exactly (E, Escape or Mouse1). No frame runs here;
                // the press counts in the next one.
                Input.Press(Enum.Parse<KeyCode>(a[1]));
                break;
            case "walk":
                Walk(new Vector3(f(1), f(2), f(3)));
                break;
            case "call":
                Call(a[1]);
                break;
            case "hover":
                // Sends the event to the first component implementing IPointerEnterHandler on any
                // object, active or not. First throws when there is none.
                Engine.objects.SelectMany(o => o.GetComponents<IPointerEnterHandler>()).First().OnPointerEnter(new PointerEventData());
                break;
            case "play":
                Find("Game").SetActive(true);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    public static string Show()
    {
        // Invariant formatting keeps a dot in the time, and " visible" is added only while the
        // cursor shows.
        var s = new StringBuilder(FormattableString.Invariant($"time {Engine.time:0.00} scale {Time.timeScale} cursor {Cursor.lockState}{(Cursor.visible ? " visible" : "")}"));
        // The saved room is the stored _Player_Stop_LeveL value, or 0 when it is unset.
        s.Append($" sky {RenderSettings.skybox.color} screen {Screen.width}x{Screen.height}@{Screen.refreshRate} saved room {PlayerPrefs.GetInt("_Player_Stop_LeveL")}\n");
        foreach (var o in Engine.objects)
        {
            // Each object in creation order gives one line: its name, whether it is active in the
            // hierarchy, its world position, then Describe's fragment for each component.
            s.Append($"{o.name} {(o.activeInHierarchy ? "on" : "off")} {o.transform.position}{string.Concat(o.GetComponents<Component>().Select(Describe))}\n");
        }
        return s.ToString();
    }

    static string Describe(Component c)
    {
        // Each case gives a fragment that starts with a space, or an empty string when there is
        // nothing to report; unlisted types add nothing. Move_Object reads Hit_Object only while
        // Object_On_Point is true.
        return c switch
        {
            Text t => $" \"{t.text}\"" + (t.color == Color.red ? " red" : ""),
            Image i => FormattableString.Invariant($" fill {i.fillAmount}"),
            Animation a => a.enabled ? (a.playing == null ? "" : " animation " + a.playing) : " animation off",
            AudioSource a => a.isPlaying ? " plays " + a.clip.name : "",
            FirstPersonController p => FormattableString.Invariant($" controller {(p.enabled ? "on" : "off")} run {p.m_RunSpeed}"),
            ScreenSpaceAmbientObscurance o => o.enabled ? " SSAO on" : " SSAO off",
            ScreenSpaceAmbientOcclusion o => FormattableString.Invariant($" radius {o.m_Radius}"),
            Move_Object m => m.Object_On_Point ? " carries " + m.Hit_Object.gameObject.name : "",
            Object_kick k => k.Object_Kick ? " kicked" : "",
            Rigidbody r => r.isKinematic ? "" : " moving " + r.velocity,
            _ => ""
        };
    }
}
