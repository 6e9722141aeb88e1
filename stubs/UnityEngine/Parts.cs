// Stand-in for the Unity engine: animator, sound, saved settings, scenes and UI, which only keep state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Component {
        Dictionary<string, bool> bools = new();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        internal override Object Clone() {
            var a = (Animator)base.Clone();
            a.bools = new(bools);
            return a;
        }
    }

    public class AudioClip : Object { }

    // No sound device: playing is a flag.
    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Kept in memory only, so values are lost when the program ends; Unity saves PlayerPrefs
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new();

        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
    }

    public static class Application {
        public static void Quit() => Engine.quit = true;
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        // The load waits for the end of the frame.
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Slider : Component {
        public float value, maxValue;
    }
}

namespace UnityEngine.Tilemaps {
    public class Tilemap : Component {
        public Bounds localBounds;
    }
}
