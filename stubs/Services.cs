// Stand-in for the engine's services: sound, animation, UI, cursor, screen, sky, saved settings,
// scene loading and quitting. Not the engine: only what the game's scripts call and a host reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"({r}, {g}, {b})";
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }

    // A blank placeholder clip: a name and a length, no sound.
    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double end;

        public bool isPlaying => Engine.time < end;

        public void Play()
        {
            end = Engine.time + clip.length;
        }

        public void Stop()
        {
            end = 0;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Animation : Behaviour
    {
        public string playing;

        public void Play(string animation)
        {
            playing = animation;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static int width, height, refreshRate;

        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
            refreshRate = preferredRefreshRate;
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    // Ints kept in a text file that later runs read; the file is a setting (PLAYERPREFS_FILE).
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
        static string loaded;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (loaded != path)
            {
                loaded = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key)
        {
            return Values().GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values().Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is rebuilt at the end of the frame from the builders in Engine.scenes.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}

namespace UnityEngine.Events
{
    // A placeholder so that `using UnityEngine.Events;` resolves.
    public class UnityEvent
    {
    }
}
