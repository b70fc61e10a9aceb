/*
 * Drives the built level through text commands and single engine frames, then checks the scene
 * that results: HUD text, countdown, rooms and doors, pickups, carried blocks, hazards, audio,
 * lighting and saved prefs. The constructor resets the shared static state and loads the level, so
 * each test starts from the same scene. Parallel runs are disabled because that state is static.
 * Small helpers find objects by name, read their components and collect the single root-level
 * pickup by walking the player onto it. Some tests call Level.Load again partway through. The
 * saved-room test needs prefs to survive that reload, which they do because the prefs path is set
 * only in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalleDex;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the level the console host builds, through the host's own commands.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one. Time scale
    /// and the quit flag are restored so that a pause or quit left by an earlier test does not
    /// carry over.
    /// </summary>
    public LevelTests()
    {
        Time.timeScale = 1;
        Application.quitRequested = false;
        // A fresh temp file for each test means saved keys such as "_Player_Stop_LeveL" start
        // unset and never leak between tests.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Level.Load();
    }

    /// <summary>
    /// Commands run in the order given, so "play" must come before the "wait" that lets the run
    /// advance.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (var c in commands)
        {
            Level.Command(c);
        }
    }

    static GameObject Go(string name) => Level.Find(name);
    static T Of<T>(string name) => Go(name).GetComponent<T>();
    static string Text(string name) => Of<Text>(name).text;
    static Room RoomAt(int i) => Of<Room>("Room_" + i);
    static bool Gone(GameObject o) => !Engine.objects.Contains(o);
    /// <summary>
    /// Single throws unless exactly one unparented pickup clone exists. The parent check leaves out
    /// clones nested under other objects.
    /// </summary>
    static GameObject Pickup => Engine.objects.Single(o => o.name == "Pickup(Clone)" && o.transform.parent == null);

    /// <summary>
    /// Returns where the pickup stood before it was taken, so callers can compare that point with
    /// where its replacement appears.
    /// </summary>
    static Vector3 Collect()
    {
        var at = Pickup.transform.position;
        Level.Walk(at);
        return at;
    }

    [Fact]
    public void Hud_turns_the_run_meter_into_run_speed_and_hp_into_the_bar()
    {
        Do("play", "wait 0.04");
        Assert.Equal(11, Of<FirstPersonController>("Player").m_RunSpeed);
        Of<Image>("Run_Meter").fillAmount = 0.5f;
        Do("call Lazer");
        Assert.Equal(8.5f, Of<FirstPersonController>("Player").m_RunSpeed);
        // Comparing to four decimal places absorbs float rounding in the bar value.
        Assert.Equal(0.85f, Of<Image>("HP_Bar").fillAmount, 4);
    }

    [Fact]
    public void Touching_a_pickup_scores_adds_time_and_moves_the_pickup()
    {
        Do("play", "wait 0.04");
        var taken = Pickup;
        var at = Collect();
        // The doubled backslash is a C# escape, so the expected text holds a single backslash.
        Assert.Equal("Score: 1 \\ 15", Text("Score"));
        Assert.Equal("01:15", Text("Timer"));
        Assert.True(Of<AudioSource>("Sound").isPlaying);
        Assert.True(Gone(taken));
        Assert.NotEqual(at, Pickup.transform.position);
    }

    [Fact]
    public void A_new_pickup_never_lands_on_the_point_just_taken()
    {
        Do("play", "wait 0.04");
        // Fourteen rounds, each comparing the point just taken with the new pickup's position.
        for (int i = 0; i < 14; i++)
        {
            Assert.NotEqual(Collect(), Pickup.transform.position);
        }
    }

    [Fact]
    public void Exactly_every_fifteenth_point_opens_the_next_room_and_the_saved_room_only_rises()
    {
        Do("play", "wait 0.04");
        for (int i = 0; i < 14; i++)
        {
            Collect();
        }
        Assert.Equal("LeveL 1", Text("LeveL"));
        Collect();
        Assert.Equal("LeveL 2", Text("LeveL"));
        Assert.True(Of<AudioSource>("Game").isPlaying);
        Assert.True(RoomAt(1).Objects.activeSelf);
        Assert.Equal("O_D", RoomAt(1).Door.GetComponent<Animation>().playing);
        Assert.Equal(48, Pickup.transform.position.z);
        Assert.Equal(1, PlayerPrefs.GetInt("_Player_Stop_LeveL"));
        Collect();
        Assert.Equal("LeveL 2", Text("LeveL"));

        // The saved room is raised to 5 before reloading. Fifteen more pickups then reach level 2,
        // yet the save must stay at 5, so the saved value is never lowered.
        PlayerPrefs.SetInt("_Player_Stop_LeveL", 5);
        Level.Load();
        Do("play", "wait 0.04");
        for (int i = 0; i < 15; i++)
        {
            Collect();
        }
        Assert.Equal("LeveL 2", Text("LeveL"));
        Assert.Equal(5, PlayerPrefs.GetInt("_Player_Stop_LeveL"));
    }

    [Fact]
    public void Bombs_and_lasers_cost_hp_and_below_one_the_player_respawns_at_the_level_start()
    {
        // Starting from room select in Room_02 and standing at (15, 0, 30) puts the player among
        // the hazards. The 150-frame cap stops the loop if no damage ever lands.
        Do("call Room_02", "play", "wait 0.04", "walk 15 0 30");
        var hp = Of<Image>("HP_Bar");
        var player = Go("Player").transform;
        for (int i = 0; i < 150 && hp.fillAmount == 1; i++)
        {
            Engine.Frame();
        }
        // One bomb hit takes the full bar down to 0.8.
        Assert.Equal(0.8f, hp.fillAmount, 4);
        // Waits up to 1000 frames for the player to be moved off x = 15, then expects the start of
        // that level at (0, 0, 40).
        for (int i = 0; i < 1000 && player.position.x == 15; i++)
        {
            Engine.Frame();
        }
        Assert.Equal(new Vector3(0, 0, 40), player.position);

        // The bar is back to full after the respawn, so a single laser leaves 0.85, the same 0.15
        // drop the HUD test sees.
        Do("wait 1", "walk 0 0 30", "call Lazer");
        Assert.Equal(0.85f, hp.fillAmount, 4);
        // Six more lasers, seven in all at 0.15 each, take more than the full bar. The death clip
        // "END" plays, and 0.9 seconds later the bar refills, the player is back at the start and
        // "ST" plays.
        for (int i = 0; i < 6; i++)
        {
            Do("call Lazer");
        }
        Assert.Equal("END", Of<Animation>("Player").playing);
        Do("wait 0.9");
        Assert.Equal(1, hp.fillAmount);
        Assert.Equal(new Vector3(0, 0, 40), player.position);
        Assert.Equal("ST", Of<Animation>("Player").playing);
    }

    [Fact]
    public void The_countdown_borrows_a_minute_turns_red_at_ten_and_ends_the_game_at_zero()
    {
        // After 1.1 seconds the timer reads 00:59, so the minute was borrowed into 59 seconds. At
        // 00:11 the text is still white and one second later it turns red.
        Do("play", "wait 1.1");
        Assert.Equal("00:59", Text("Timer"));
        Do("wait 48");
        Assert.Equal("00:11", Text("Timer"));
        Assert.Equal(Color.white, Of<Text>("Timer").color);
        Do("wait 1");
        Assert.Equal(Color.red, Of<Text>("Timer").color);
        // The cursor is locked by hand so the test can see game over free it.
        Cursor.lockState = CursorLockMode.Locked;
        Do("wait 10.1");
        Assert.True(Go("Game_Over").activeSelf);
        Assert.Equal("Score: 0", Text("Final_Score"));
        Assert.Equal("LeveL: 1", Text("Final_LeveL"));
        Assert.False(Of<FirstPersonController>("Player").enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void Added_seconds_carry_into_the_minutes()
    {
        // Seconds is set to 50 before play, so one Seconds_Plus has to carry past 59 into the
        // minutes, and the timer must read 02:05.
        Level.Set(Of<Timer>("Game"), "Seconds", 50);
        Do("play", "call Seconds_Plus");
        Assert.Equal("02:05", Text("Timer"));
    }

    [Fact]
    public void Completing_the_game_shows_the_panel_and_frees_the_cursor()
    {
        Do("play", "wait 0.04");
        Cursor.lockState = CursorLockMode.Locked;
        // The 1.1-second wait gives completion time to show its panel before the checks.
        Do("call Game_Complite", "wait 1.1");
        Assert.True(Go("Complete").activeSelf);
        Assert.False(Of<FirstPersonController>("Player").enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("69:69", Text("Timer"));
    }

    [Fact]
    public void Escape_pauses_pause_off_resumes_and_restart_loads_the_level_anew()
    {
        Do("play", "wait 0.04");
        Cursor.lockState = CursorLockMode.Locked;
        Do("key Escape", "wait 0.04");
        Assert.False(Of<FirstPersonController>("Player").enabled);
        Assert.True(Go("Pause").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // An unchanged timer after two seconds of waiting shows that the pause stops the
        // countdown.
        var shown = Text("Timer");
        Do("wait 2");
        Assert.Equal(shown, Text("Timer"));
        Do("call _pauseOff");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Go("Pause").activeSelf);
        Assert.True(Of<FirstPersonController>("Player").enabled);

        var game = Go("Game");
        // Restart reloads the level. The old Game object must be gone and the new one inactive,
        // because no "play" has followed.
        Do("key Escape", "wait 0.04", "call Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Gone(game));
        Assert.False(Go("Game").activeSelf);
    }

    [Fact]
    public void A_run_started_from_room_select_begins_in_that_room()
    {
        // Room_03 selects the room at index 2. The run must start at level 3 with the player at z
        // = 80, the pickup at z = 88 and that room's door animation disabled.
        Do("call Room_03", "play", "wait 0.04");
        Assert.Equal("LeveL 3", Text("LeveL"));
        Assert.True(RoomAt(2).Objects.activeSelf);
        Assert.True(RoomAt(2).Enemys.activeSelf);
        Assert.False(RoomAt(2).Door.GetComponent<Animation>().enabled);
        Assert.Equal(88, Pickup.transform.position.z);
        Assert.Equal(new Vector3(0, 0, 80), Go("Player").transform.position);
    }

    [Fact]
    public void The_passage_closes_the_next_door_and_then_clears_the_room_behind()
    {
        // Walking to z = 20 enters the passage. The next door must play its closing clip "C_D",
        // spawn a door sound and wake its enemies.
        Do("play", "wait 0.04", "walk 0 0 20");
        Assert.Equal("C_D", RoomAt(1).Door.GetComponent<Animation>().playing);
        Assert.NotNull(Go("Door_Sound(Clone)"));
        Assert.True(RoomAt(1).Enemys.activeSelf);
        var behind = new[] { RoomAt(0).Objects, RoomAt(0).Enemys, Go("Passage_1") };
        // After 0.6 seconds the previous room's objects, its enemies and the passage must all be
        // removed.
        Do("wait 0.6");
        Assert.All(behind, o => Assert.True(Gone(o)));

        // A run started in room 2 has that room's door animation off: no clip and no sound.
        Level.Load();
        Do("call Room_03", "play", "wait 0.04", "walk 0 0 60");
        Assert.Null(RoomAt(2).Door.GetComponent<Animation>().playing);
        Assert.Null(Go("Door_Sound(Clone)"));
    }

    [Fact]
    public void Rooms_marked_deactive_start_with_their_objects_hidden()
    {
        // There is no "play" here, so this checks the scene as loaded. Enumerable.Range(1, 10)
        // covers rooms 1 through 10.
        Do("wait 0.04");
        Assert.True(RoomAt(0).Objects.activeSelf);
        Assert.All(Enumerable.Range(1, 10), i => Assert.False(RoomAt(i).Objects.activeSelf));
    }

    [Fact]
    public void E_takes_a_block_in_view_carries_it_to_the_point_and_throws_it()
    {
        Do("wait 0.04");
        Assert.True(Go("Text_Up").activeSelf);
        Assert.False(Of<AudioListener>("Player").enabled);
        // Pressing E must pick up the block in view, switch the Drop prompt on, bring the box to
        // within 0.05 of the carry point and enable the player's audio listener.
        Do("key E", "wait 1");
        var box = Go("Box");
        Assert.Same(box.transform, Of<Move_Object>("Player").Hit_Object);
        Assert.True(Go("Text_Drop").activeSelf);
        Assert.True(Vector3.Distance(box.transform.position, Go("Carry_Point").transform.position) < 0.05f);
        Assert.True(Of<AudioListener>("Player").enabled);
        // Pressing E again releases the box, clears Hit_Object and leaves it moving at 40 along z.
        Do("key E", "wait 0.02");
        Assert.Null(Of<Move_Object>("Player").Hit_Object);
        Assert.Equal(40, box.GetComponent<Rigidbody>().velocity.z, 3);
    }

    [Fact]
    public void Carrying_ignores_far_blocks_and_an_empty_right_click_and_recovers_from_e_on_nothing()
    {
        var box = Go("Box");
        // The box is found before moving, because two units back puts it out of reach, so E must
        // take nothing and the Up prompt must hide.
        Do("wait 0.04", "walk 0 0 -2", "key E", "wait 0.04");
        Assert.False(Go("Text_Up").activeSelf);
        Assert.Null(Of<Move_Object>("Player").Hit_Object);
        // A right click with nothing carried must neither push the box nor set its kick flag.
        Do("key Mouse1", "wait 0.04");
        Assert.Equal(default, box.GetComponent<Rigidbody>().velocity);
        Assert.False(box.GetComponent<Object_kick>().Object_Kick);

        // stderr is captured while E is pressed twice facing nothing. It is restored before the
        // assert so that a failure still reports normally, and no error output is expected.
        var stderr = Console.Error;
        var errors = new StringWriter();
        Console.SetError(errors);
        Do("walk -10 0 0", "key E", "wait 0.04", "key E", "wait 0.04");
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        // Back at the origin, E must pick up the box again, showing that carrying still works
        // after the empty presses.
        Do("walk 0 0 0", "key E", "wait 0.04");
        Assert.Same(box.transform, Of<Move_Object>("Player").Hit_Object);
    }

    [Fact]
    public void A_box_kicked_with_right_mouse_crashes_on_a_trigger_and_one_thrown_with_e_does_not()
    {
        // A right click while carrying kicks the box at 400 along z with its kick flag set, and
        // 0.1 seconds later the box is gone.
        Do("wait 0.04", "key E", "wait 0.1", "key Mouse1", "wait 0.02");
        var box = Go("Box");
        Assert.True(box.GetComponent<Object_kick>().Object_Kick);
        Assert.Equal(400, box.GetComponent<Rigidbody>().velocity.z, 2);
        Do("wait 0.1");
        Assert.True(Gone(box));

        Level.Load();
        // After a reload, a box thrown with E instead must survive and travel past z = 24.
        Do("wait 0.04", "key E", "wait 0.1", "key E", "wait 1");
        Assert.True(Go("Box").transform.position.z > 24);
    }

    [Fact]
    public void A_bomb_blast_doubles_each_step_until_past_fifteen_then_goes()
    {
        Do("call Room_02", "play");
        GameObject bomb = null;
        // Waits up to 150 frames for the first bomb clone to appear.
        for (int i = 0; i < 150 && (bomb = Go("Bomb(Clone)")) == null; i++)
        {
            Engine.Frame();
        }
        var sizes = new List<float>();
        // Scale is read after each frame, and the loop only checks for removal before the next
        // frame. So the frame that removes the bomb records its final 25.6 a second time.
        while (!Gone(bomb))
        {
            Engine.Frame();
            sizes.Add(bomb.transform.localScale.x);
        }
        // From 0.1, doubling eight times gives 25.6, the first size past 15. Exact float equality
        // holds because doubling a float is exact.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.4f, 0.8f, 1.6f, 3.2f, 6.4f, 12.8f, 25.6f, 25.6f }, sizes);
    }

    [Fact]
    public void Music_plays_the_clips_in_turn_and_wraps()
    {
        // Track_1 plays first, Track_2 follows after four seconds and Track_1 returns after four
        // more, so the two clips wrap.
        Do("wait 0.1");
        var music = Of<AudioSource>("Music");
        Assert.True(Go("Music").activeSelf);
        Assert.Equal("Track_1", music.clip.name);
        Do("wait 4");
        Assert.Equal("Track_2", music.clip.name);
        Do("wait 4");
        Assert.Equal("Track_1", music.clip.name);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void The_menu_button_frees_the_cursor_sounds_on_hover_and_click_and_quits()
    {
        Do("wait 0.04");
        // The menu scene must leave the cursor unlocked.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        var sound = Of<AudioSource>("Play_Button");
        Do("hover");
        Assert.Equal("Hover", sound.clip.name);
        Assert.True(sound.isPlaying);
        Do("call Clicking");
        Assert.Equal("Click", sound.clip.name);
        Assert.True(sound.isPlaying);
        // The quit flag was cleared in the constructor, so setting it here can only come from this
        // call.
        Do("call ApliccationExit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Ambient_occlusion_follows_what_the_camera_ray_meets()
    {
        // At the start the camera ray meets something that keeps obscurance off and the radius at
        // 0.1. After moving to x = 5, obscurance turns on and the radius returns to 0.4.
        Do("wait 0.04");
        Assert.False(Of<ScreenSpaceAmbientObscurance>("Player").enabled);
        Assert.Equal(0.1f, Of<ScreenSpaceAmbientOcclusion>("Player").m_Radius);
        Do("walk 5 0 0");
        Assert.True(Of<ScreenSpaceAmbientObscurance>("Player").enabled);
        Assert.Equal(0.4f, Of<ScreenSpaceAmbientOcclusion>("Player").m_Radius);
    }

    [Fact]
    public void The_sun_speeds_up_into_a_black_night_and_slows_into_day()
    {
        var sun = Of<Sun>("Sun");
        // The sun is set to a chosen angle, and each short wait lets the test read the speed
        // factor i, the rotation Rot and the skybox colour that follow.
        sun.transform.localEulerAngles = new Vector3(0, 0, 144.995f);
        Do("wait 0.02");
        Assert.Equal(0.2f, sun.i);
        Assert.Equal(new Color(0, 0, 0), RenderSettings.skybox.color);
        Do("wait 0.02");
        Assert.Equal(145.205f, sun.Rot, 3);
        // At a later angle, i drops to 0.01 and the skybox turns to grey 131.
        sun.transform.localEulerAngles = new Vector3(0, 0, 309.9f);
        Do("wait 0.02");
        Assert.Equal(0.01f, sun.i);
        Assert.Equal(new Color(131 / 255f, 131 / 255f, 131 / 255f), RenderSettings.skybox.color);
    }

    [Fact]
    public void Falling_out_or_leaving_the_level_puts_the_player_back()
    {
        // Dropping to y = -100 and leaving to z = -200 must each put the player back at the
        // origin.
        Do("wait 0.04", "walk 3 -100 0");
        Assert.Equal(new Vector3(0, 0, 0), Go("Player").transform.position);
        Do("walk 0 0 -200");
        Assert.Equal(new Vector3(0, 0, 0), Go("Player").transform.position);
    }

    [Fact]
    public void Only_the_player_takes_pickups_and_only_blocks_and_the_player_fall_back()
    {
        Do("play", "wait 0.04");
        var pickup = Pickup;
        var box = Go("Box").transform;
        var wall = Go("Wall").transform;
        // A box placed on the pickup must not take it, and the level stays at 0.
        box.position = pickup.transform.position;
        wall.position = new Vector3(3, -100, 0);
        Do("wait 0.04");
        Assert.False(Gone(pickup));
        Assert.Equal(0, Of<UI_RUN>("Game").LeveL_Now);
        Assert.Equal(new Vector3(3, -100, 0), wall.position);
        // A wall left at y = -100 stays there, but a box dropped to the same point is back at the
        // origin after one short wait.
        box.position = new Vector3(3, -100, 0);
        Do("wait 0.02");
        Assert.Equal(new Vector3(0, 0, 0), box.position);
    }

    [Fact]
    public void The_screen_is_set_to_the_given_size_and_rate()
    {
        Do("wait 0.04");
        // The tuple compares width, height and refresh rate in a single assert.
        Assert.Equal((1280, 720, 60), (Screen.width, Screen.height, Screen.refreshRate));
    }
}
