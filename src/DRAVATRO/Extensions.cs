using System;
using UnityEngine;

namespace DRAVATRO
{
    public static class Extensions
    {
        /// <summary>
        /// Whether the value is within range of the center, both bounds included.
        /// </summary>
        public static bool InRange(this float i_Value, float i_Center, float i_Range)
        {
            return Math.Abs(i_Value - i_Center) <= i_Range;
        }

        /// <summary>
        /// The first transform with that name under this one, at any depth, or null.
        /// </summary>
        public static Transform FindNode(this Transform i_Root, string i_Name)
        {
            foreach (Transform child in i_Root)
            {
                Transform found = child.name == i_Name ? child : child.FindNode(i_Name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void SetLayerRecursively(this GameObject i_Object, string i_LayerName)
        {
            i_Object.layer = LayerMask.NameToLayer(i_LayerName);
            foreach (Transform child in i_Object.transform)
            {
                child.gameObject.SetLayerRecursively(i_LayerName);
            }
        }
    }
}
