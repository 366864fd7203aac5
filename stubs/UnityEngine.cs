/*
 * Stand-in for the Unity engine (UnityEngine), which cannot be had here. It is not the engine: it
 * holds only the members that the game's scripts call and runs them for real (objects, components,
 * Awake/Start/Update/OnDestroy, coroutines, time scale, PlayerPrefs on disk, input). What would
 * draw, sound or vibrate prints one line through Engine.Print instead and keeps the values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;

        internal Object Copy () => (Object) MemberwiseClone ();

        // Clones the object with its children and components; the clone's references to the
        // original's parts point at the clone's parts. Awake runs at once if the clone is active.
        public static T Instantiate<T> (T original) where T : Object {
            var source = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = new Dictionary<Object, Object> ();
            var loading = Engine.Loading;
            Engine.Loading = true;
            var copy = source.Clone (null, map);
            foreach (var behaviour in map.Values.OfType<MonoBehaviour> ())
                for (var type = behaviour.GetType (); type != typeof (MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue (behaviour) is Object part && map.TryGetValue (part, out var clonedPart))
                            field.SetValue (behaviour, clonedPart);
            copy.name += "(Clone)";
            Engine.Loading = loading;
            Engine.ActiveChanged ();
            return (T) map[original];
        }

        public static T FindObjectOfType<T> () where T : Object {
            return Engine.Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component> ();

        // Of the component types, only RectTransform is honoured: it replaces the Transform.
        public GameObject (string name, params Type[] components) {
            this.name = name;
            transform = components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
            Attach (transform);
            Engine.Objects.Add (this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive (bool value) {
            activeSelf = value;
            Engine.ActiveChanged ();
        }

        public T AddComponent<T> () where T : Component, new () {
            return (T) Attach (new T ());
        }

        public T GetComponent<T> () {
            return components.OfType<T> ().FirstOrDefault ();
        }

        private Component Attach (Component component) {
            component.gameObject = this;
            components.Add (component);
            if (!Engine.Loading)
                Engine.ActiveChanged ();
            return component;
        }

        internal GameObject Clone (Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject (name) { activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            copy.transform.SetParent (parent);
            foreach (var component in components.Where (c => c != transform)) {
                var clone = (Component) component.Copy ();
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                map[component] = copy.Attach (clone);
            }
            foreach (var child in transform.children.ToList ())
                child.gameObject.Clone (copy.transform, map);
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T> () {
            return gameObject.GetComponent<T> ();
        }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform> ();

        public Vector3 position;
        public Vector3 localScale = new Vector3 (1, 1, 1);
        public Quaternion rotation;

        public Transform parent { get; private set; }

        public void SetParent (Transform value) {
            parent?.children.Remove (this);
            parent = value;
            value?.children.Add (this);
        }
    }

    public class RectTransform : Transform {
        public Rect rect;

        // Bottom-left, top-left, top-right, bottom-right, as Unity orders them.
        public void GetWorldCorners (Vector3[] corners) {
            // Unity's corners also take in pivot, scale and rotation. This stub only offsets the
            // position by the rect, so Capture's corners run from (0, 0) to (720, 1280).
            corners[0] = new Vector3 (position.x + rect.x, position.y + rect.y, position.z);
            corners[1] = new Vector3 (corners[0].x, corners[0].y + rect.height, position.z);
            corners[2] = new Vector3 (corners[0].x + rect.width, corners[1].y, position.z);
            corners[3] = new Vector3 (corners[2].x, corners[0].y, position.z);
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        public Coroutine StartCoroutine (IEnumerator routine) {
            var coroutine = new Coroutine (this, routine);
            Engine.Coroutines.Add (coroutine);
            coroutine.Step ();
            return coroutine;
        }

        public void StopCoroutine (Coroutine routine) {
            routine.done = true;
        }

        public void StopAllCoroutines () {
            foreach (var coroutine in Engine.Coroutines.Where (c => c.owner == this))
                coroutine.done = true;
        }

        // Unity calls its messages (Awake, Start, Update, OnDestroy) on private methods by name.
        internal void Call (string message) {
            GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public sealed class Coroutine {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly Stack<IEnumerator> _Stack = new Stack<IEnumerator> ();
        private object _Wait;
        private int _Frame;
        private float _Until;

        internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            _Stack.Push (routine);
        }

        internal bool IsReady (bool endOfFrame) {
            if (done || _Wait is WaitForEndOfFrame != endOfFrame || (!endOfFrame && _Frame == Time.frameCount))
                return false;
            if (_Wait is WaitForSeconds)
                return Time.time >= _Until;
            return !(_Wait is WaitForSecondsRealtime) || Time.realtimeSinceStartup >= _Until;
        }

        // Runs to the next yield; a yielded IEnumerator runs nested at once, as in Unity.
        internal void Step () {
            while (!done) {
                var top = _Stack.Peek ();
                if (!top.MoveNext ()) {
                    _Stack.Pop ();
                    done |= _Stack.Count == 0;
                } else if (top.Current is IEnumerator nested) {
                    _Stack.Push (nested);
                } else {
                    _Wait = top.Current;
                    _Frame = Time.frameCount;
                    _Until = _Wait is WaitForSeconds scaled ? Time.time + scaled.seconds
                        : _Wait is WaitForSecondsRealtime real ? Time.realtimeSinceStartup + real.seconds : 0;
                    return;
                }
            }
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds (float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime {
        internal readonly float seconds;
        public WaitForSecondsRealtime (float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class ScriptableObject : Object {
        public static T CreateInstance<T> () where T : ScriptableObject, new () {
            return new T ();
        }
    }

    [AttributeUsage (AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute (string header) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute { }

    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode> ();

        public static bool GetKeyDown (KeyCode key) {
            return down.Contains (key);
        }
    }

    public static class Application {
        public static void Quit () {
            Engine.Print ("quit");
            Engine.HasQuit = true;
        }
    }

    // The host sets the size, as a device would.
    public static class Screen {
        public static int width = 1080, height = 1920;
    }

    // Kept in PlayerPrefs.txt in the working folder, one "key=value" a line.
    public static class PlayerPrefs {
        private const string FilePath = "PlayerPrefs.txt";
        private static readonly Dictionary<string, string> Prefs = File.Exists (FilePath)
            ? File.ReadAllLines (FilePath).Select (l => l.Split ('=', 2)).ToDictionary (p => p[0], p => p[1])
            : new Dictionary<string, string> ();

        public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
        public static int GetInt (string key) { return HasKey (key) ? int.Parse (Prefs[key], CultureInfo.InvariantCulture) : 0; }
        public static float GetFloat (string key) { return HasKey (key) ? float.Parse (Prefs[key], CultureInfo.InvariantCulture) : 0; }
        public static void SetInt (string key, int value) { Prefs[key] = value.ToString (CultureInfo.InvariantCulture); }
        public static void SetFloat (string key, float value) { Prefs[key] = value.ToString (CultureInfo.InvariantCulture); }
        public static void DeleteAll () { Prefs.Clear (); }

        /// <summary>
        /// Unity also writes PlayerPrefs to disk when the application quits. Here only Save writes
        /// the file, and Application.Quit doesn't call it.
        /// </summary>
        public static void Save () {
            File.WriteAllLines (FilePath, Prefs.Select (p => p.Key + "=" + p.Value));
        }
    }

    public static class Random {
        private static System.Random _Random = new System.Random ();

        public static void InitState (int seed) { _Random = new System.Random (seed); }
        public static int Range (int min, int max) { return min < max ? _Random.Next (min, max) : min; }
        /// <summary>
        /// Unity's float Range includes max. NextDouble stays below 1, so this stub never returns
        /// max itself.
        /// </summary>
        public static float Range (float min, float max) { return min + (float) _Random.NextDouble () * (max - min); }
    }

    public static class Mathf {
        public const float Epsilon = float.Epsilon;

        public static float Sqrt (float f) { return (float) Math.Sqrt (f); }
        public static int CeilToInt (float f) { return (int) Math.Ceiling (f); }
        public static float Lerp (float a, float b, float t) { return a + (b - a) * Math.Clamp (t, 0, 1); }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2 (float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion {
        /// <summary>
        /// Unity computes eulerAngles from the rotation and keeps each angle in 0 to 360. Here they
        /// are stored as given, so Euler(-90, 0, 0).eulerAngles.x is -90, where Unity gives 270.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler (float x, float y, float z) {
            return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color gray { get { return new Color (.5f, .5f, .5f); } }

        public static Color Lerp (Color from, Color to, float t) {
            return new Color (Mathf.Lerp (from.r, to.r, t), Mathf.Lerp (from.g, to.g, t), Mathf.Lerp (from.b, to.b, t), Mathf.Lerp (from.a, to.a, t));
        }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect (Vector2 position, Vector2 size) : this (position.x, position.y, size.x, size.y) { }
    }

    public struct Keyframe {
        public float time, value;

        public Keyframe (float time, float value) { this.time = time; this.value = value; }
    }

    // Linear between keys, clamped at both ends.
    public class AnimationCurve {
        private readonly Keyframe[] _Keys;

        public AnimationCurve (params Keyframe[] keys) { _Keys = keys; }

        /// <summary>
        /// Unity joins keys with cubic curves shaped by their tangents, zero for this Keyframe
        /// constructor. The stub joins them linearly, so values between keys can differ from
        /// Unity's.
        /// </summary>
        public float Evaluate (float time) {
            var next = Array.FindIndex (_Keys, k => k.time >= time);
            if (next <= 0)
                return next == 0 ? _Keys[0].value : _Keys[_Keys.Length - 1].value;
            var from = _Keys[next - 1];
            return Mathf.Lerp (from.value, _Keys[next].value, (time - from.time) / (_Keys[next].time - from.time));
        }
    }

    public class Texture : Object {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Texture {
        /// <summary>
        /// The format and mipChain arguments are ignored here.
        /// </summary>
        public Texture2D (int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true) {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Unity copies pixels from the active render target into the texture. This stub copies
        /// nothing and only prints the area.
        /// </summary>
        public void ReadPixels (Rect source, int destX, int destY) {
            Engine.Print (string.Format (CultureInfo.InvariantCulture, "capture: {0}x{1} pixels read at ({2}, {3}) of the blank screen", source.width, source.height, source.x, source.y));
        }

        /// <summary>
        /// Unity uploads the texture's changed pixels to the graphics card here; in this stub the
        /// body is empty.
        /// </summary>
        public void Apply () { }
    }

    public class Material : Object {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component {
        private Material _Material;

        // One material for each renderer, as Unity makes on first use.
        public Material material {
            get { return _Material ?? (_Material = new Material ()); }
        }
    }

    public class Camera {
        /// <summary>
        /// Unity's Camera.main is null when no enabled camera is tagged as the main camera. In this
        /// stub it is never null.
        /// </summary>
        public static Camera main { get; } = new Camera ();

        // The canvas is drawn in screen space: world and screen points are the same.
        public Vector3 WorldToScreenPoint (Vector3 position) { return position; }
    }

    // scaleFactor turns the layout's units into screen pixels; the scene sets it.
    public class Canvas : Component {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component {
        public float volume = 1;

        public void Stop () {
            Engine.Print ("sound: " + gameObject.name + "'s source stops");
        }

        public void PlayOneShot (AudioClip clip) {
            Engine.Print (string.Format (CultureInfo.InvariantCulture, "sound: {0} at volume {1:0.00}", clip.name, volume));
        }
    }

    public static class Handheld {
        public static void Vibrate () {
            Engine.Print ("vibrate");
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }

    public class Image : Component {
        public Color color = new Color (1, 1, 1);
        public float fillAmount = 1;
        public bool raycastTarget = true;
    }

    public class Slider : Component {
        public float value;
    }

    // The scene wires onClick to the methods it calls.
    public class Button : Component {
        public Action onClick;
    }
}

namespace UnityEngine.EventSystems {
    public interface IPointerDownHandler {
        void OnPointerDown (PointerEventData eventData);
    }

    public class PointerEventData { }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The scene is built at the start of the next frame.
        public static void LoadScene (int sceneBuildIndex) {
            Engine.PendingScene = sceneBuildIndex;
        }
    }
}
