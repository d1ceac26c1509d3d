// Stand-in for Unity's UnityEngine.Object, Component, Behaviour, MonoBehaviour, ScriptableObject and coroutines (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;
        internal virtual bool IsDead => destroyed;

        // Unity's fake null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// This is reference equality only, so a destroyed object's Equals(null) is false here,
        /// while Unity's override treats it as equal to null.
        /// </summary>
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        /// <summary>
        /// Only a GameObject is accepted, so a Component or asset fails the cast here, while Unity
        /// destroys any Object.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
        /// <summary>
        /// A Component fails the cast here and a child moves its whole root, while Unity also takes
        /// a component and only warns for an object that is not a root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).Root.scene = Engine.DontDestroyScene;

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject g in Engine.Hierarchy())
            {
                if (g is T t)
                {
                    result.Add(t);
                }
                foreach (Component c in g.components)
                {
                    if (c is T tc)
                    {
                        result.Add(tc);
                    }
                }
            }
            return result.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool removed, awoken, started;
        internal readonly long id = Engine.NextId();

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        internal override string GetName() => go.name;
        internal override void SetName(string value) => go.name = value;
        internal override bool IsDead => removed || go == null || go.destroyed;

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool enableCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;       // what the coroutine waits for
        internal int resumeFrame;   // first frame it may resume in
        internal float resumeTime;  // WaitForSeconds: scaled time to reach
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class AsyncOperation
    {
    }
}
