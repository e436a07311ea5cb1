// Stand-in of the Unity engine: components, behaviours with their lifecycle and coroutines, and
// the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject; most calls forward to it.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject?.transform;

        public override string name
        {
            get => m_gameObject?.name ?? base.name;
            set
            {
                if (ReferenceEquals(m_gameObject, null))
                {
                    base.name = value;
                }
                else
                {
                    m_gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);

        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);

        internal override void DestroyCore()
        {
            m_gameObject?.m_components.Remove(this);
            m_destroyed = true;
        }

        internal override Object CloneCore()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            m_gameObject.Clone(map);
            return map[this];
        }
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            // The setter only stores the flag, whereas Unity sends OnEnable or OnDisable when it
            // changes.
            set => m_enabled = value;
        }
    }

    /// <summary>Handle of a running coroutine; yielding it waits until it is done.</summary>
    public sealed class Coroutine
    {
        internal readonly IEnumerator m_routine;
        internal object m_wait;
        internal int m_resumeFrame;
        internal bool m_done;

        internal Coroutine(IEnumerator routine) => m_routine = routine;

        /// <summary>
        /// Only WWW, AssetBundleRequest and Coroutine are waited on, so any other yielded value
        /// resumes on the next frame, while Unity also honours waits such as WaitForSeconds.
        /// </summary>
        internal bool IsReady => Time.frameCount >= m_resumeFrame && (m_wait is WWW www ? www.isDone
            : m_wait is AssetBundleRequest request ? request.isDone
            : !(m_wait is Coroutine other) || other.m_done);

        /// <summary>Runs the routine up to its next yield; it resumes on a later frame.</summary>
        internal void Step()
        {
            try
            {
                if (m_routine.MoveNext())
                {
                    m_wait = m_routine.Current;
                    m_resumeFrame = Time.frameCount + 1;
                    return;
                }
            }
            catch (Exception e)
            {
                Object.LogException(e);
            }
            m_done = true;
        }
    }

    /// <summary>
    /// Scripted behaviour: Awake, Start, Update and OnDestroy are found by reflection and run by the
    /// engine loop, which also resumes its coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        private readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        private bool m_awoken;
        private bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Step();
            if (!coroutine.m_done)
            {
                m_coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            m_coroutines.ForEach(c => c.m_done = true);
            m_coroutines.Clear();
        }

        private bool IsLive => !m_destroyed && enabled && m_gameObject.activeInHierarchy;

        internal void RunAwake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                CallMessage("Awake");
            }
        }

        /// <summary>Runs Start once, the first time the behaviour is awake and live; true if it ran.</summary>
        internal bool RunStart()
        {
            if (m_started || !m_awoken || !IsLive)
            {
                return false;
            }
            m_started = true;
            CallMessage("Start");
            return true;
        }

        /// <summary>One frame of a started behaviour: Update, then the coroutines whose wait is over.</summary>
        internal void RunFrame()
        {
            if (!m_started || !IsLive)
            {
                return;
            }
            // Update is the only per-frame message here, whereas Unity also sends LateUpdate and
            // FixedUpdate, and this stub never calls OnEnable or OnDisable.
            CallMessage("Update");
            foreach (Coroutine coroutine in m_coroutines.ToArray())
            {
                if (IsLive && !coroutine.m_done && coroutine.IsReady)
                {
                    coroutine.Step();
                }
            }
            m_coroutines.RemoveAll(c => c.m_done);
        }

        private object CallMessage(string methodName)
        {
            Type type = GetType();
            if (!s_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(methodName, GameObject.AnyMember, null, Type.EmptyTypes, null);
                }
                s_methods[(type, methodName)] = method;
            }
            try
            {
                return method?.Invoke(this, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal override void DestroyCore()
        {
            if (m_destroyed)
            {
                return;
            }
            bool awoken = m_awoken;
            m_awoken = false;
            StopAllCoroutines();
            if (awoken)
            {
                CallMessage("OnDestroy");
            }
            base.DestroyCore();
        }
    }

    /// <summary>Position, scale and the parent/children hierarchy of a GameObject (no rotation).</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;

        public Transform parent
        {
            get => m_parent;
            set
            {
                // The local position is kept, so the world position moves with the new parent,
                // whereas Unity's parent setter keeps the world position.
                SetParentCore(IsNull(value) ? null : value);
                gameObject.AwakeIfLive();
            }
        }

        /// <summary>Moves this to the end of the new parent's children (null: a root).</summary>
        internal void SetParentCore(Transform parent)
        {
            for (Transform t = parent; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot parent " + name + " under itself.");
                    return;
                }
            }
            if (!ReferenceEquals(parent, m_parent))
            {
                m_parent?.m_children.Remove(this);
                m_parent = parent;
                parent?.m_children.Add(this);
            }
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        public Transform FindChild(string name) => Find(name);

        /// <summary>A direct child by name, or a descendant by a '/'-separated path; null when missing.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current?.m_children.Find(c => c.name == part);
            }
            return current;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // World position is the sum of the ancestors' local positions and ignores their scale,
            // whereas Unity applies each parent's scale and rotation.
            get => m_parent == null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent == null ? value : value - m_parent.position;
        }

        internal override void DestroyCore() => Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject.");
    }
}
