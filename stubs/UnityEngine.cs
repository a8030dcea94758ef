// Stand-in for the Unity engine: objects, components and colours, and the engine's part, which
// awakens components as they are added and steps frames of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stub's Color has no alpha. Unity's Color has a fourth component, a, which its named
    /// colours set to 1 and its * operator also scales.
    /// </summary>
    public readonly record struct Color(float r, float g, float b)
    {
        public static Color yellow => new(1f, 0.92f, 0.016f);
        public static Color cyan => new(0f, 1f, 1f);

        public static Color operator *(Color color, float factor) => new(color.r * factor, color.g * factor, color.b * factor);
    }

    public class Object
    {
        public virtual string name { get; set; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.Add(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new();

        /// <summary>
        /// The transform stays in its old parent's children list, and no parent reference is kept
        /// on the child. Unity instead detaches it from its old parent.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);

        public T[] GetComponentsInChildren<T>() => gameObject.components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();
    }

    public class Light : Component
    {
        public Color color;
    }

    public class ParticleSystem : Component
    {
        private Color m_startColor;

        public MainModule main => new(this);

        public struct MainModule(ParticleSystem system)
        {
            /// <summary>
            /// Unity types startColor as ParticleSystem.MinMaxGradient, not Color.
            /// </summary>
            public Color startColor { get => system.m_startColor; set => system.m_startColor = value; }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
    }

    public class WaitForSeconds(float seconds)
    {
        internal readonly float seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>The engine's part: awakens, starts and updates behaviours and resumes coroutines.</summary>
    public static class Engine
    {
        private static readonly List<MonoBehaviour> behaviours = new();
        private static readonly HashSet<MonoBehaviour> started = new();
        private static readonly List<(IEnumerator routine, float resumeAt)> waiting = new();
        private static float time;

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Send(behaviour, "Awake");
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }

        /// <summary>Steps one frame: Start on new behaviours, Update on all, then the coroutines that are due.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            foreach (var behaviour in behaviours.ToArray())
            {
                if (started.Add(behaviour))
                    Send(behaviour, "Start");
                Send(behaviour, "Update");
            }
            foreach (var due in waiting.Where(wait => wait.resumeAt <= time).ToArray())
            {
                waiting.Remove(due);
                Run(due.routine);
            }
        }

        private static void Send(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
    }
}
