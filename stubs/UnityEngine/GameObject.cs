// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true, asset, unloaded;
        internal int scene;         // meaningful on roots: build index, or Engine.DontDestroyScene
        private string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            Engine.Created(this);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public string tag
        {
            get => tagName;
            // This stub stores any string, while Unity throws for a tag that is not defined in the
            // project's tag list.
            set => tagName = value;
        }

        internal GameObject Root => tr.parentT == null ? this : tr.parentT.go.Root;
        internal bool IsAsset => Root.asset;

        public bool CompareTag(string tag) => tagName == tag;

        public void SetActive(bool value)
        {
            if (value != selfActive)
            {
                Engine.ChangeHierarchy(this, () => selfActive = value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 != null && r.m_Type0 != type && GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    MakeRectTransform();
                }
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        private void MakeRectTransform()
        {
            Transform old = tr;
            var rect = new RectTransform { go = this, parentT = old.parentT };
            rect.CopyLocal(old);
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children)
            {
                child.parentT = rect;
            }
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
            }
            components[components.IndexOf(old)] = rect;
            old.removed = true;
            tr = rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        // Unity's rule: without includeInactive only active GameObjects (this one included) are searched.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, includeInactive, list);
            }
            return list.ToArray();
        }

        private static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            foreach (Component c in g.components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in g.tr.children)
            {
                if (includeInactive || child.go.selfActive)
                {
                    Collect(child.go, includeInactive, list);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.Hierarchy())
            {
                // Only the plain name is compared here, while Unity reads a name that contains '/'
                // as a path down the hierarchy.
                if (g.name == name)
                {
                    return g;
                }
            }
            return null;
        }

        // Calls the method (public or not, no parameter) on every MonoBehaviour of this object.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.IsDead && Engine.Method(c.GetType(), methodName, 0) != null)
                {
                    received = true;
                    Engine.Call(c, methodName);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }
}
