// Stand-in for the Unity engine, which cannot be had here: GameObject and Transform, with only what
// the game's scripts call. A position is the parent's position plus the local position; rotation
// and scale are held, not applied.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>
        /// Set on the root of a prefab or other asset: it and its children are outside the scene.
        /// </summary>
        internal bool m_IsAsset;
        private readonly Transform m_Transform;

        public GameObject(string i_Name)
        {
            name = i_Name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.parent;
                return parent == null ? !m_IsAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool i_Value)
        {
            // Setting false only clears the flag in this stub; Unity would also call OnDisable on
            // the object's enabled behaviours.
            m_ActiveSelf = i_Value;
            if (i_Value)
            {
                Engine.AwakeHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type i_Type)
        {
            Component component = (Component)Activator.CreateInstance(i_Type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.Register(behaviour);
                if (activeInHierarchy)
                {
                    Engine.CallAwake(behaviour);
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T && !component.m_Destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        internal void CollectInChildren<T>(List<T> io_Found, bool i_IncludeInactive)
        {
            if (!m_ActiveSelf && !i_IncludeInactive)
            {
                return;
            }
            foreach (Component component in m_Components)
            {
                if (component is T && !component.m_Destroyed)
                {
                    io_Found.Add((T)(object)component);
                }
            }
            foreach (Transform child in m_Transform)
            {
                child.gameObject.CollectInChildren(io_Found, i_IncludeInactive);
            }
        }

        /// <summary>
        /// The first active object of the scene with that name, or null.
        /// </summary>
        public static GameObject Find(string i_Name)
        {
            // The whole name is compared, so a path such as "Parent/Child" finds nothing here,
            // while Unity's Find treats slashes as a path through the hierarchy.
            foreach (GameObject gameObject in Engine.SceneObjects())
            {
                if (gameObject.name == i_Name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        private readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public void SetParent(Transform i_Parent, bool i_WorldPositionStays = true)
        {
            Vector3 worldPosition = position;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = i_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Add(this);
            }
            if (i_WorldPositionStays)
            {
                position = worldPosition;
            }
            if (m_Parent != null)
            {
                Engine.AwakeHierarchy(gameObject);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }
    }
}
