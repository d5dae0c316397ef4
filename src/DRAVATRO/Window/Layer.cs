/*
 * Gives a window layer a numeric value, fixed per built-in group or free for Custom.
 */
using System;
using UnityEngine;

namespace DRAVATRO.Window
{
    [Serializable]
    public class Layer
    {
        public enum Group
        {
            Background = 0,
            Menu = 1,
            Popup = 2,
            Loading = 3,
            Custom = 4,
        }

        public static readonly int[] m_BaseGroupValues = new int[]{ 5, 35, 65, 95 };

        public int m_Value;
        public Group m_Group = Group.Menu;

        public int Value
        {
            // Custom (4) is tested first because the base table has only four entries; for
            // example, Popup (2) yields 65.
            get { return m_Group == Group.Custom ? m_Value : m_BaseGroupValues[(int)m_Group]; }
        }
    }
}
