// Stand-in for the Unity engine, which cannot be had here: the UI parts the game's scripts use
// (UI image, TextMeshPro label, pointer data, UnityEvent) and the namespaces their usings name.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private Material m_FontMaterial;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Material fontMaterial
        {
            get { return m_FontMaterial; }
            set { m_FontMaterial = value; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Holds its calls as the engine serializes them, a target object and a method name, so that a
    /// call to an object of a prefab goes to its clone once instantiated.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        public class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Stand-in only: what the editor does when a call is wired in the inspector.
        /// </summary>
        public void AddPersistentListener(UnityAction i_Call)
        {
            PersistentCall call = new PersistentCall();
            call.m_Target = (Object)i_Call.Target;
            call.m_MethodName = i_Call.Method.Name;
            m_PersistentCalls.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                if (call.m_Target != null)
                {
                    MethodInfo method = call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    Engine.Invoke(method, call.m_Target);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string i_OldName)
        {
        }
    }
}
