// Stand-in for the Unity engine, which cannot be had here: its player loop and life cycle. The host
// (the example, the tests) calls Step in place of the engine's frames, Clear between runs, NewAsset
// for a prefab or other asset kept outside the scene, and Set for what the inspector would set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags DECLARED_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();
        private static int s_Frame;
        private static double s_Time;

        #region Host
        /// <summary>
        /// Runs one frame: Start for behaviours not started yet, Update, the coroutines, then the
        /// coroutines waiting for the end of the frame.
        /// </summary>
        public static void Step(float i_DeltaTime)
        {
            s_Frame++;
            s_Time += i_DeltaTime;
            Time.deltaTime = i_DeltaTime;
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Awoken && !behaviour.m_Started && IsRunning(behaviour))
                {
                    behaviour.m_Started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && IsRunning(behaviour))
                {
                    SendMessage(behaviour, "Update");
                }
            }
            RunCoroutines(false);
            RunCoroutines(true);
        }

        /// <summary>
        /// Destroys every object, stops every coroutine, empties Resources and sets time back to 0.
        /// </summary>
        public static void Clear()
        {
            while (s_Objects.Count > 0)
            {
                foreach (GameObject gameObject in s_Objects.ToArray())
                {
                    if (!gameObject.m_Destroyed && gameObject.transform.parent == null)
                    {
                        DestroyGameObject(gameObject);
                    }
                }
            }
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            Resources.Clear();
            s_Frame = 0;
            s_Time = 0;
            Time.deltaTime = 0f;
        }

        /// <summary>
        /// A root object outside the scene, as a prefab is: no life cycle runs on it or on what is
        /// parented under it, and Instantiate makes scene objects of it.
        /// </summary>
        public static GameObject NewAsset(string i_Name)
        {
            GameObject asset = new GameObject(i_Name);
            asset.m_IsAsset = true;
            return asset;
        }

        /// <summary>
        /// Sets a field, private or not, as the inspector would.
        /// </summary>
        public static void Set(object i_Target, string i_Field, object i_Value)
        {
            for (Type type = i_Target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(i_Field, DECLARED_INSTANCE);
                if (field != null)
                {
                    field.SetValue(i_Target, i_Value);
                    return;
                }
            }
            throw new MissingFieldException(i_Target.GetType().Name, i_Field);
        }
        #endregion

        #region Life cycle
        internal static void Register(GameObject i_Object)
        {
            s_Objects.Add(i_Object);
        }

        internal static void Register(MonoBehaviour i_Behaviour)
        {
            s_Behaviours.Add(i_Behaviour);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return s_Objects.ToArray();
        }

        internal static void CallAwake(MonoBehaviour i_Behaviour)
        {
            if (!i_Behaviour.m_Awoken)
            {
                i_Behaviour.m_Awoken = true;
                SendMessage(i_Behaviour, "Awake");
            }
        }

        /// <summary>
        /// Awake for the behaviours of an object and its children that are active in the scene and
        /// have not woken yet.
        /// </summary>
        internal static void AwakeHierarchy(GameObject i_Object)
        {
            if (!i_Object.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in i_Object.m_Components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.m_Destroyed)
                {
                    CallAwake(behaviour);
                }
            }
            foreach (Transform child in i_Object.transform)
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        internal static void Destroy(Object i_Object)
        {
            if (i_Object == null)
            {
                return;
            }
            GameObject gameObject = i_Object as GameObject;
            Component component = i_Object as Component;
            if (gameObject != null)
            {
                DestroyGameObject(gameObject);
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.m_GameObject.m_Components.Remove(component);
            }
            else
            {
                i_Object.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject i_Object)
        {
            foreach (Transform child in i_Object.transform)
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (Component component in i_Object.m_Components.ToArray())
            {
                DestroyComponent(component);
            }
            i_Object.transform.SetParent(null, false);
            i_Object.m_Destroyed = true;
            s_Objects.Remove(i_Object);
        }

        private static void DestroyComponent(Component i_Component)
        {
            MonoBehaviour behaviour = i_Component as MonoBehaviour;
            if (behaviour != null && behaviour.m_Awoken && !behaviour.m_Destroyed)
            {
                SendMessage(behaviour, "OnDestroy");
                s_Behaviours.Remove(behaviour);
            }
            i_Component.m_Destroyed = true;
        }

        private static bool IsRunning(MonoBehaviour i_Behaviour)
        {
            return !i_Behaviour.m_Destroyed && i_Behaviour.enabled && i_Behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls the behaviour's own Awake, Start, Update or OnDestroy, public or private, found on
        /// its class or the nearest base class that declares it.
        /// </summary>
        private static void SendMessage(MonoBehaviour i_Behaviour, string i_Message)
        {
            Type behaviourType = i_Behaviour.GetType();
            string key = behaviourType.AssemblyQualifiedName + "." + i_Message;
            MethodInfo method;
            if (!s_Messages.TryGetValue(key, out method))
            {
                for (Type type = behaviourType; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(i_Message, DECLARED_INSTANCE, null, Type.EmptyTypes, null);
                }
                s_Messages[key] = method;
            }
            Invoke(method, i_Behaviour);
        }

        internal static void Invoke(MethodInfo i_Method, object i_Target)
        {
            if (i_Method == null)
            {
                return;
            }
            try
            {
                i_Method.Invoke(i_Target, null);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour i_Owner, IEnumerator i_Routine)
        {
            Coroutine coroutine = new Coroutine(i_Owner, i_Routine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopAllCoroutines(MonoBehaviour i_Owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (coroutine.m_Owner == i_Owner)
                {
                    coroutine.m_Stopped = true;
                }
            }
        }

        /// <summary>
        /// Runs the routine up to its next yield and puts it last, so that routines whose waits end
        /// in the same frame resume in the order their waits began, as in the engine.
        /// </summary>
        private static void Advance(Coroutine i_Coroutine)
        {
            bool running = i_Coroutine.m_Routine.MoveNext();
            if (i_Coroutine.m_Stopped)
            {
                return;
            }
            if (!running)
            {
                i_Coroutine.m_Finished = true;
                return;
            }
            i_Coroutine.m_Wait = i_Coroutine.m_Routine.Current;
            i_Coroutine.m_WaitFrame = s_Frame;
            s_Coroutines.Remove(i_Coroutine);
            s_Coroutines.Add(i_Coroutine);
            WaitForSeconds seconds = i_Coroutine.m_Wait as WaitForSeconds;
            if (seconds != null)
            {
                i_Coroutine.m_ResumeTime = s_Time + seconds.m_Seconds;
            }
        }

        private static void RunCoroutines(bool i_EndOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Finished || coroutine.m_Stopped)
                {
                    continue;
                }
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    coroutine.m_Stopped = true;
                }
                else if (IsReady(coroutine, i_EndOfFrame))
                {
                    Advance(coroutine);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Finished || c.m_Stopped);
        }

        /// <summary>
        /// A routine stopped by StopAllCoroutines never counts as ended, so whoever waits on it
        /// waits on, as in the engine.
        /// </summary>
        private static bool IsReady(Coroutine i_Coroutine, bool i_EndOfFrame)
        {
            object wait = i_Coroutine.m_Wait;
            if (wait is WaitForEndOfFrame || i_EndOfFrame)
            {
                return wait is WaitForEndOfFrame && i_EndOfFrame;
            }
            if (s_Frame <= i_Coroutine.m_WaitFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return s_Time >= i_Coroutine.m_ResumeTime - 1e-6;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).m_Finished;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)wait).keepWaiting;
            }
            return true;
        }
        #endregion
    }
}
