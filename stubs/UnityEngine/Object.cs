// Stand-in for the Unity engine, which cannot be had here: the base objects (Object, Component,
// Behaviour, MonoBehaviour, ScriptableObject) with only what the game's scripts call. As in the
// engine, an Object compares equal to null once destroyed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object i_A, Object i_B)
        {
            bool aIsNull = (object)i_A == null || i_A.m_Destroyed;
            bool bIsNull = (object)i_B == null || i_B.m_Destroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(i_A, i_B);
        }

        public static bool operator !=(Object i_A, Object i_B)
        {
            return !(i_A == i_B);
        }

        public override bool Equals(object i_Other)
        {
            return ReferenceEquals(this, i_Other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones a GameObject (or the GameObject of a component) with its children and components,
        /// as the engine's serializer would, and calls Awake on the clone.
        /// </summary>
        public static T Instantiate<T>(T i_Original, Transform i_Parent = null, bool i_InstantiateInWorldSpace = false) where T : Object
        {
            return Cloner.Instantiate(i_Original, i_Parent, i_InstantiateInWorldSpace);
        }

        public static void Destroy(Object i_Object)
        {
            Engine.Destroy(i_Object);
        }

        /// <summary>
        /// The stand-in loads no other scene, so every object already outlives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object i_Target)
        {
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool i_IncludeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(i_IncludeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// This object and its children, skipping inactive objects unless asked, as the engine does.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool i_IncludeInactive = false)
        {
            List<T> found = new List<T>();
            m_GameObject.CollectInChildren(found, i_IncludeInactive);
            return found.ToArray();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator i_Routine)
        {
            return Engine.StartCoroutine(this, i_Routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopAllCoroutines(this);
        }
    }

    public class ScriptableObject : Object
    {
    }
}
