// Stand-in for the Unity engine, which can't run here: the screen, the clock, the input that the
// host feeds in, the immediate-mode GUI, the application and PlayerPrefs.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; }

        public static int height { get; set; }
    }

    public static class Time
    {
        public static float time { get; set; }

        public static float deltaTime { get; set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public TouchPhase phase { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }
    }

    // The host sets what the player does; a mouse press, a mouse release and a key release each
    // last one frame.
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }

        public static bool mouseWentDown;

        public static bool mouseWentUp;

        public static KeyCode keyReleased;

        public static Touch[] touches { get; set; }

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseWentDown;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key == keyReleased;
        }
    }

    public enum SystemLanguage
    {
        English,
        French
    }

    public static class Application
    {
        // Set by Quit, so that the host stops; the process goes on.
        public static bool quitRequested;

        public static SystemLanguage systemLanguage { get; set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    // Keeps what was drawn in the current frame. GUI rects count y from the top of the screen,
    // Input.mousePosition from the bottom.
    public static class GUI
    {
        public static readonly List<KeyValuePair<string, Rect>> drawn = new List<KeyValuePair<string, Rect>>();

        // The button that the mouse went down inside, until the mouse is released.
        internal static KeyValuePair<string, Rect>? pressed;

        // True in the frame in which the mouse is released inside the button that it went down
        // inside: the same button, drawn in the same place in both frames.
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            KeyValuePair<string, Rect> button = new KeyValuePair<string, Rect>("button " + image.name, position);
            drawn.Add(button);
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0) && position.Contains(mouse))
            {
                pressed = button;
            }

            return Input.mouseWentUp && position.Contains(mouse) && pressed.Equals(button);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            drawn.Add(new KeyValuePair<string, Rect>("box " + text, position));
        }
    }

    // Kept in a small text file in the working folder, so that values outlast a restart.
    public static class PlayerPrefs
    {
        const string fileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }

        public static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(fileName))
                {
                    foreach (string line in File.ReadAllLines(fileName))
                    {
                        string[] parts = line.Split('=');
                        values[parts[0]] = int.Parse(parts[1]);
                    }
                }
            }

            return values;
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }

            File.WriteAllLines(fileName, lines);
        }
    }
}
