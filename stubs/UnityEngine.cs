// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which
// can't be had here: only the members that the game's scripts call, plus the frame loop that the
// engine itself would run (Engine.Frame). It draws, plays and simulates nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object value)
        {
            return !ReferenceEquals(value, null) && !value.destroyed;
        }
        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return !a || !b ? !a && !b : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Scene.Add(this);
            AddComponent<Transform>();
        }
        public Transform transform { get { return (Transform)Components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            // This stub only sets the flag; Unity also stops the coroutines of the object's
            // behaviours when it is deactivated, and here they keep running.
            active = value;
        }
        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault();
        }
        public T AddComponent<T>() where T : Component, new()
        {
            // This stub never calls Awake or OnEnable; Unity calls them when a component is added
            // to an active object.
            T component = new T { name = name, gameObject = this };
            Components.Add(component);
            return component;
        }
        public static GameObject Find(string name)
        {
            return Scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private class Routine
        {
            public IEnumerator Steps;
            public float ResumeAt;
            public int Frame;
        }
        private readonly List<Routine> routines = new List<Routine>();
        internal bool Started;

        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }
        // The first step runs at once; a WaitForSeconds resumes on the first later frame at or past its time.
        public void StartCoroutine(IEnumerator routine)
        {
            Step(new Routine { Steps = routine });
        }
        private void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.Steps.MoveNext())
            {
                WaitForSeconds wait = routine.Steps.Current as WaitForSeconds;
                routine.ResumeAt = Time.time + (wait == null ? 0 : wait.Seconds);
                routine.Frame = Engine.FrameCount;
                routines.Add(routine);
            }
        }
        internal void ResumeCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && routine.Frame < Engine.FrameCount && Time.time >= routine.ResumeAt)
                {
                    Step(routine);
                }
            }
        }
        public void StopAllCoroutines()
        {
            routines.Clear();
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount { get { return children.Count; } }
        public int GetChildCount()
        {
            return children.Count;
        }
        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
        // Degrees, applied z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            double half = Math.PI / 360;
            double cx = Math.Cos(x * half), sx = Math.Sin(x * half);
            double cy = Math.Cos(y * half), sy = Math.Sin(y * half);
            double cz = Math.Cos(z * half), sz = Math.Sin(z * half);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }
        // The angles that Euler turns back into this rotation.
        public Vector3 eulerAngles
        {
            get
            {
                double degrees = 180 / Math.PI;
                return new Vector3((float)(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * degrees),
                    (float)(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * degrees),
                    (float)(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * degrees));
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000f;
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Audio: " + clip.name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        internal static float time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            // This stub only prints the URL; Unity opens it.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in a file in the working folder, as Unity keeps them between runs.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                values ??= File.Exists(FileName)
                    ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
                return values;
            }
        }
        public static int GetInt(string key)
        {
            return Values.GetValueOrDefault(key);
        }
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each SetInt writes the file at once here; Unity writes prefs to disk on quit or on
            // PlayerPrefs.Save.
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FileName);
        }
    }

    // The engine's own frame loop; Unity has no such call.
    public static class Engine
    {
        internal static int FrameCount;

        // One frame: Start once on each new enabled behaviour of an active object, Update on each,
        // then the coroutines whose wait is over.
        public static void Frame(float seconds)
        {
            FrameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] behaviours = GameObject.Scene.SelectMany(g => g.Components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.Started && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.Started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b))
            {
                behaviour.ResumeCoroutines();
            }
        }
        // Frames of 0.05 s for that long.
        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / 0.05f); frame++)
            {
                Frame(0.05f);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
        /// <summary>
        /// The color starts fully transparent black in this stub; Unity's Image starts white.
        /// </summary>
        public Color color;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene last asked for; the start builds GamePlayNew, the only scene of this project.
        public static string LoadedScene;

        public static void LoadScene(string sceneName)
        {
            // Here every object is destroyed at once and nothing is built; Unity finishes the load
            // in the next frame and builds the named scene.
            foreach (GameObject gameObject in GameObject.Scene)
            {
                gameObject.destroyed = true;
                gameObject.Components.ForEach(c => c.destroyed = true);
            }
            GameObject.Scene.Clear();
            LoadedScene = sceneName;
        }
    }
}
