using System;
using UnityEngine;

namespace DRAVATRO
{
    /// <summary>
    /// Where an item's visual sits in its icon.
    /// </summary>
    [Serializable]
    public class ItemIconInfo
    {
        public Vector3 m_Position = Vector3.zero;
        public Vector3 m_Rotation = Vector3.zero;
        public Vector3 m_Scale = Vector3.one;
    }

    /// <summary>
    /// An item of the game that can show itself in an icon.
    /// </summary>
    public abstract class GameItem : MonoBehaviour
    {
        public abstract void AddInIcon(Transform i_Parent);

        /// <summary>
        /// Puts a copy of the visual under the parent, placed by the icon info.
        /// </summary>
        protected void AddInIcon_Internal(Transform i_Parent, Transform i_Visual, ItemIconInfo i_Info)
        {
            GameObject icon = Instantiate(i_Visual.gameObject, i_Parent);
            icon.transform.localPosition = i_Info.m_Position;
            icon.transform.localEulerAngles = i_Info.m_Rotation;
            icon.transform.localScale = i_Info.m_Scale;
        }
    }
}
