// Stand-in of the Unity engine: game objects, the scene registry and hierarchy cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A node of the scene (or of a prefab asset) holding a Transform and other components.</summary>
    public sealed class GameObject : Object
    {
        internal const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> s_scene = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        private readonly Transform m_transform;
        private bool m_activeSelf = true;
        private bool m_destroying;
        internal bool m_inScene;

        public GameObject() : this("New Game Object", true)
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            m_transform = (Transform)AddComponentCore(typeof(Transform), false);
            if (inScene)
            {
                s_scene.Add(this);
            }
        }

        public Transform transform => m_transform;

        /// <summary>The object itself, as on a component.</summary>
        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy => m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_activeSelf = value;
            AwakeIfLive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => componentType == typeof(Transform) ? m_transform : AddComponentCore(componentType, true);

        internal Component AddComponentCore(Type type, bool awake)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type + " to " + name);
                return null;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            if (awake && component is MonoBehaviour behaviour && m_inScene && activeInHierarchy)
            {
                behaviour.RunAwake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type) => m_components.Find(type.IsInstanceOfType);

        /// <summary>Self first, then descendants depth-first, inactive ones included.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched here too; Unity's GetComponentInChildren without an
            // argument returns only components found on active game objects.
            T[] all = GetComponentsInChildren<T>(true);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectComponents(result, includeInactive);
            return result.ToArray();
        }

        private void CollectComponents<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !m_activeSelf)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (c is T found)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CollectComponents(result, includeInactive);
            }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>
        /// Calls the named method (any access) on every MonoBehaviour, with the value when it takes one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !behaviour.m_destroyed)
                {
                    received |= Receive(behaviour, methodName, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }

        private static bool Receive(MonoBehaviour target, string methodName, object value)
        {
            MethodInfo none = null;
            MethodInfo one = null;
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyMember))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == methodName && ps.Length == 0)
                    {
                        none = none ?? m;
                    }
                    else if (m.Name == methodName && ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        one = one ?? m;
                    }
                }
            }
            MethodInfo method = value != null ? one ?? none : none ?? one;
            if (method == null)
            {
                return false;
            }
            Type pt = method == one ? one.GetParameters()[0].ParameterType : null;
            object[] args = pt == null ? new object[0] : new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            try
            {
                method.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return true;
        }

        /// <summary>The first scene object with this name that is active in hierarchy.</summary>
        public static GameObject Find(string name) => s_scene.Find(go => go.name == name && go.activeInHierarchy);

        internal static List<GameObject> SceneSnapshot() => new List<GameObject>(s_scene);

        /// <summary>
        /// Runs Awake on this subtree's behaviours when it is in the scene and active in hierarchy.
        /// </summary>
        internal void AwakeIfLive()
        {
            if (m_inScene && !m_destroyed && activeInHierarchy)
            {
                AwakeTree();
            }
        }

        private void AwakeTree()
        {
            if (!m_activeSelf || m_destroyed)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !behaviour.m_destroyed)
                {
                    behaviour.RunAwake();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        /// <summary>
        /// Takes effect at once, so the object and its children leave the scene and compare equal
        /// to null as soon as Destroy returns; Unity's Destroy delays destruction until after the
        /// current Update loop.
        /// </summary>
        internal override void DestroyCore()
        {
            if (m_destroyed || m_destroying)
            {
                return;
            }
            m_destroying = true;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.gameObject.DestroyCore();
            }
            foreach (Component c in m_components.ToArray())
            {
                if (!(c is Transform))
                {
                    c.DestroyCore();
                }
            }
            m_transform.SetParentCore(null);
            s_scene.Remove(this);
            m_transform.m_destroyed = true;
            m_destroyed = true;
        }

        internal override Object CloneCore() => Clone(new Dictionary<Object, Object>());

        /// <summary>
        /// Clones the hierarchy into the scene, then copies fields and runs Awake; map gets the
        /// original-to-clone pairs.
        /// </summary>
        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            List<Component> originals = new List<Component>();
            GameObject clone = CloneTree(null, map, originals);
            foreach (Component original in originals)
            {
                CopyFields(original, (Component)map[original], map);
            }
            clone.AwakeIfLive();
            return clone;
        }

        private GameObject CloneTree(Transform parent, Dictionary<Object, Object> map, List<Component> originals)
        {
            // The clone keeps the original's name; Unity's Instantiate appends "(Clone)" to the
            // name of the cloned root.
            GameObject clone = new GameObject(name, true);
            clone.m_activeSelf = m_activeSelf;
            clone.layer = layer;
            clone.m_transform.localPosition = m_transform.localPosition;
            clone.m_transform.localScale = m_transform.localScale;
            clone.m_transform.SetParentCore(parent);
            map[this] = clone;
            map[m_transform] = clone.m_transform;
            foreach (Component c in m_components)
            {
                if (!(c is Transform))
                {
                    map[c] = clone.AddComponentCore(c.GetType(), false);
                    originals.Add(c);
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.CloneTree(clone.m_transform, map, originals);
            }
            return clone;
        }

        /// <summary>
        /// Copies public and [SerializeField] fields down to Component, mapping references into the clone.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AnyMember))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        // Values that are not engine objects, arrays or lists, such as an instance
                        // of a serializable class or a dictionary, are assigned as the same
                        // reference, so clone and original share them; Unity deep-copies
                        // serializable classes and does not copy fields of types it cannot
                        // serialize.
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is Array array && array.Rank == 1)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
