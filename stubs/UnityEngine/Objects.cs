// Stand-in for the Unity engine, which can't run here: game objects, their components, and the
// blank placeholders that stand for art and sound.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Clones a GameObject with its components. A field of the clone that pointed at the
        // original or one of its own components points at the clone's instead.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(source.activeSelf);
            copy.transform.localScale = source.transform.localScale;
            copy.transform.position = position;

            Dictionary<object, object> clones = new Dictionary<object, object>();
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (component != source.transform)
                {
                    Component clone = (Component)component.MemberwiseClone();
                    clone.Attach(copy);
                    clones[component] = clone;
                }
            }

            foreach (Component clone in copy.components)
            {
                for (System.Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value != null && clones.ContainsKey(value))
                        {
                            field.SetValue(clone, clones[value]);
                        }
                    }
                }
            }

            return copy as T;
        }
    }

    public sealed class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.Attach(this);
            Engine.gameObjects.Add(this);
        }

        public bool activeSelf { get; private set; }

        // There are no parents here, so an object is active in the hierarchy when it is active.
        public bool activeInHierarchy
        {
            get { return activeSelf; }
        }

        public Transform transform { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }

            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.Attach(this);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal void Attach(GameObject owner)
        {
            gameObject = owner;
            name = owner.name;
            owner.components.Add(this);
            Engine.Attached(this);
        }
    }

    // Objects have no parents here, so the local position is the position.
    public sealed class Transform : Component
    {
        public Vector3 position { get; set; }

        public Vector3 localPosition
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 localScale { get; set; } = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Calls the named method, private ones too, once the delay has passed.
        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, Time.time + time);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }
    }

    // Plays no animation; it keeps the state that was asked for.
    public sealed class Animator : Behaviour
    {
        public string stateName { get; private set; }

        public void Play(string stateName)
        {
            this.stateName = stateName;
        }
    }

    // Makes no sound; it keeps whether it plays and the last clip it played.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float pan { get; set; }

        public float pitch { get; set; } = 1.0f;

        public float volume { get; set; } = 1.0f;

        public bool isPlaying { get; private set; }

        public AudioClip lastClipPlayed { get; private set; }

        public void Play()
        {
            isPlaying = true;
            lastClipPlayed = clip;
        }

        public void PlayDelayed(float delay)
        {
            Play();
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastClipPlayed = clip;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastClipPlayed = clip;
        }
    }

    // An orthographic camera; the first one in the scene is the main camera.
    public sealed class Camera : Behaviour
    {
        public static Camera main { get; internal set; }

        public float orthographicSize { get; set; } = 5.0f;

        public Color backgroundColor { get; set; }

        // Maps screen pixels to world units around the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2.0f * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2.0f) * unitsPerPixel, centre.y + (position.y - Screen.height / 2.0f) * unitsPerPixel, centre.z + position.z);
        }
    }
}
