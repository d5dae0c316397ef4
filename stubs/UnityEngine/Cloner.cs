// Stand-in for the Unity engine, which cannot be had here: Instantiate. As the engine's serializer
// does, it copies the serialized fields (public or [SerializeField], not static, readonly,
// [NonSerialized] or delegates), copies lists, arrays, serializable dictionaries and [Serializable]
// classes, points references into the cloned hierarchy at their clones, and keeps references to
// assets and outside objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags DECLARED_INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Instantiate<T>(T i_Original, Transform i_Parent, bool i_InstantiateInWorldSpace) where T : Object
        {
            GameObject source = i_Original as GameObject;
            if (source == null)
            {
                // Only GameObjects and components can be cloned in this stub; any other Object,
                // such as a Material, fails this cast, while Unity's Instantiate clones it.
                source = ((Component)(Object)i_Original).gameObject;
            }
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, clones);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(clones))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, clones);
                }
            }
            clone.name = source.name + "(Clone)";
            if (i_Parent != null)
            {
                clone.transform.SetParent(i_Parent, false);
                if (i_InstantiateInWorldSpace)
                {
                    // Only the world position is kept in this stub, whereas Unity with
                    // instantiateInWorldSpace true also keeps the world rotation and scale.
                    clone.transform.position = source.transform.position;
                }
            }
            clone.m_IsAsset = false;
            Engine.AwakeHierarchy(clone);
            return (T)clones[i_Original];
        }

        private static GameObject CloneHierarchy(GameObject i_Source, Dictionary<Object, Object> io_Clones)
        {
            GameObject clone = new GameObject(i_Source.name);
            // Kept outside the scene until its fields are copied, so that no Awake runs before.
            clone.m_IsAsset = true;
            clone.m_ActiveSelf = i_Source.m_ActiveSelf;
            clone.layer = i_Source.layer;
            clone.transform.localPosition = i_Source.transform.localPosition;
            clone.transform.localEulerAngles = i_Source.transform.localEulerAngles;
            clone.transform.localScale = i_Source.transform.localScale;
            io_Clones[i_Source] = clone;
            io_Clones[i_Source.transform] = clone.transform;
            foreach (Component component in i_Source.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    io_Clones[component] = clone.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in i_Source.transform)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, io_Clones);
                childClone.transform.SetParent(clone.transform, false);
                childClone.m_IsAsset = false;
            }
            return clone;
        }

        private static void CopyFields(object i_Source, object i_Target, Dictionary<Object, Object> i_Clones)
        {
            for (Type type = i_Source.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(DECLARED_INSTANCE))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(i_Target, CopyValue(field.GetValue(i_Source), i_Clones));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo i_Field)
        {
            Type type = i_Field.FieldType;
            bool plainDictionary = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);
            return (i_Field.IsPublic || i_Field.IsDefined(typeof(SerializeField), true))
                && !i_Field.IsInitOnly && !i_Field.IsDefined(typeof(NonSerializedAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && !plainDictionary;
        }

        private static object CopyValue(object i_Value, Dictionary<Object, Object> i_Clones)
        {
            Object unityObject = i_Value as Object;
            if (unityObject != null)
            {
                Object clone;
                return i_Clones.TryGetValue(unityObject, out clone) ? clone : unityObject;
            }
            if (i_Value == null || i_Value is string || i_Value.GetType().IsValueType)
            {
                return i_Value;
            }
            Array array = i_Value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), i_Clones), i);
                }
                return copy;
            }
            Type type = i_Value.GetType();
            IList list = i_Value as IList;
            IDictionary dictionary = i_Value as IDictionary;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, i_Clones));
                }
                return copy;
            }
            if (dictionary != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy.Add(CopyValue(entry.Key, i_Clones), CopyValue(entry.Value, i_Clones));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(i_Value, copy, i_Clones);
                return copy;
            }
            // Here a value of any other class is shared by the original and the clone, whereas
            // Unity does not serialize such a field and leaves the clone with its own initial
            // value.
            return i_Value;
        }
    }
}
