// Stand-in for the Unity engine, which can't be had here: the members src/ calls, and a player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion { }

    public class Object
    {
        public static Transform Instantiate(Transform original, Vector3? position = null, Quaternion rotation = default, Transform parent = null)
        {
            var copy = new GameObject(original.gameObject.name) { tag = original.gameObject.tag }.transform;
            copy.SetParent(parent);
            copy.localPosition = (position ?? original.position) - (parent?.position ?? default);
            copy.gameObject.SetActive(original.gameObject.activeSelf);
            foreach (Transform child in original)
                Instantiate(child, copy.position + child.localPosition, child.rotation, copy);
            return copy;
        }

        public static void Destroy(GameObject obj) => SceneManager.destroyed.Add(obj);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children with the exact name match here; Unity's Transform.Find also takes
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.gameObject.name == name);
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        /// <summary>
        /// The stub keeps localPosition, so the world position shifts; Unity keeps the world
        /// position by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            (parent = newParent ?? SceneManager.root).children.Add(this);
        }
    }

    public class GameObject : Object
    {
        public string name, tag;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<MonoBehaviour> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new() { gameObject = this };
            transform.SetParent(null);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A tag no object has gives null here; Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => SceneManager.Active(SceneManager.root.children).FirstOrDefault(obj => obj.tag == tag);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The stub keeps values only in memory; Unity saves them between runs.
        /// </summary>
        private static readonly Dictionary<string, int> values = new();
        public static int GetInt(string key, int defaultValue) => values.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class Debug
    {
        public static void LogError(object message, Object context) => Console.Error.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        // Stand-in only: the code that builds each scene, in place of its file.
        public static readonly Dictionary<string, Action> scenes = new();
        internal static readonly Transform root = new();
        internal static readonly List<GameObject> destroyed = new();
        private static readonly HashSet<MonoBehaviour> started = new();
        private static string activeScene;

        public static Scene GetActiveScene() => new(activeScene);

        public static void LoadScene(string name)
        {
            // The stub loads the scene at once; Unity loads it on the next frame.
            root.children.Clear();
            activeScene = name;
            scenes[name]();
        }

        // Stand-in only: one frame of the engine's player loop.
        public static void RunFrame()
        {
            var behaviours = Active(root.children).SelectMany(obj => obj.components).ToList();
            var fresh = behaviours.Where(started.Add).ToList();
            // The stub calls Awake at the next frame; Unity calls it when an active object is
            // created.
            fresh.ForEach(behaviour => Call(behaviour, "Awake"));
            fresh.ForEach(behaviour => Call(behaviour, "Start"));
            behaviours.ForEach(behaviour => Call(behaviour, "Update"));
            destroyed.ForEach(obj => obj.transform.parent.children.Remove(obj.transform));
            destroyed.Clear();
        }

        internal static IEnumerable<GameObject> Active(IEnumerable<Transform> transforms) =>
            transforms.Where(t => t.gameObject.activeSelf).SelectMany(t => Active(t.children).Prepend(t.gameObject));

        private static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
}

namespace Unity.VisualScripting
{
    public class IncludeInSettingsAttribute : Attribute
    {
        public IncludeInSettingsAttribute(bool include) { }
    }

    public static class Variables
    {
        public static VariableDeclarations ActiveScene { get; } = new();
    }

    public class VariableDeclarations
    {
        private readonly Dictionary<string, object> values = new();
        public void Set(string variable, object value) => values[variable] = value;
        public T Get<T>(string variable) => (T)values[variable];
    }
}
