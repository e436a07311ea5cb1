// Stand-in of the Unity engine: the base object (instance ids, null-on-destroy, Instantiate,
// Destroy), the SerializeField attribute, Debug and Profiler.
using System;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int s_nextId;

        private int m_instanceId = Interlocked.Increment(ref s_nextId);
        private string m_name = "";
        internal bool m_destroyed;
        internal bool m_dontDestroyOnLoad;
        internal long m_memorySize;

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        public int GetInstanceID() => m_instanceId;

        public static implicit operator bool(Object obj) => !IsNull(obj);

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

        public override int GetHashCode() => m_instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return original.CloneCore();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyCore();
            }
        }

        /// <summary>Destroys at once, like Destroy(obj); the delay is ignored.</summary>
        public static void Destroy(Object obj, float t) => Destroy(obj);

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsNull(target))
            {
                target.m_dontDestroyOnLoad = true;
            }
        }

        internal static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.m_destroyed;

        internal virtual void DestroyCore() => m_destroyed = true;

        /// <summary>
        /// Shallow copy with a new instance id; GameObject and Component clone a hierarchy instead.
        /// </summary>
        internal virtual Object CloneCore()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_instanceId = Interlocked.Increment(ref s_nextId);
            return copy;
        }

        internal static void LogException(Exception e) => Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
    }

    /// <summary>Marks a non-public field as serialized (copied by Instantiate).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Writes log lines to the console.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);

        public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);
    }

    /// <summary>Memory figures of assets.</summary>
    public static class Profiler
    {
        public static int GetRuntimeMemorySize(Object o) => ReferenceEquals(o, null) ? 0 : (int)o.m_memorySize;
    }
}
