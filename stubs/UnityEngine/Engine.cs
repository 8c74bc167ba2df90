// Stand-in for the Unity engine, which can't run here: the frame loop that the host example and
// the tests drive, one Step a frame.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> gameObjects = new List<GameObject>();

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        class PendingInvoke
        {
            public float time;
            public MonoBehaviour behaviour;
            public string methodName;
        }

        // Empties the scene and sets the clock, the input and the screen back. PlayerPrefs stay.
        public static void Reset()
        {
            gameObjects.Clear();
            behaviours.Clear();
            started.Clear();
            invokes.Clear();
            Camera.main = null;
            Time.time = 0.0f;
            Time.deltaTime = 0.0f;
            Screen.width = 1080;
            Screen.height = 1920;
            Input.mousePosition = Vector3.zero;
            Input.mouseWentDown = false;
            Input.mouseWentUp = false;
            Input.keyReleased = KeyCode.None;
            Input.touches = new Touch[0];
            GUI.drawn.Clear();
            GUI.pressed = null;
            Application.quitRequested = false;
            Application.systemLanguage = SystemLanguage.English;
        }

        // Start once for each behaviour before its first Update; then the clock moves on, the
        // Invokes that are due run, and every behaviour gets Update, then OnGUI. The mouse press,
        // the mouse release and the key release last one frame.
        public static void Step(float deltaTime)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (IsRunning(behaviour) && started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }

            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.time <= Time.time)
                {
                    invokes.Remove(invoke);
                    Call(invoke.behaviour, invoke.methodName);
                }
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (IsRunning(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }

            GUI.drawn.Clear();
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (IsRunning(behaviour))
                {
                    Call(behaviour, "OnGUI");
                }
            }

            if (Input.mouseWentUp)
            {
                GUI.pressed = null;
            }

            Input.mouseWentDown = false;
            Input.mouseWentUp = false;
            Input.keyReleased = KeyCode.None;
        }

        internal static void Attached(Component component)
        {
            if (component is MonoBehaviour)
            {
                behaviours.Add((MonoBehaviour)component);
            }

            if (component is Camera && Camera.main == null)
            {
                Camera.main = (Camera)component;
            }
        }

        internal static void Invoke(MonoBehaviour behaviour, string methodName, float time)
        {
            invokes.Add(new PendingInvoke { time = time, behaviour = behaviour, methodName = methodName });
        }

        static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, null);
            }
        }
    }
}
