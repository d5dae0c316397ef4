// Stand-in for the Unity engine, which cannot be had here: its plain value types and static helpers,
// with only what the game's scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float i_X, float i_Y)
        {
            x = i_X;
            y = i_Y;
        }

        public static Vector2 one
        {
            get { return new Vector2(1f, 1f); }
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float i_X, float i_Y, float i_Z)
        {
            x = i_X;
            y = i_Y;
            z = i_Z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 operator +(Vector3 i_A, Vector3 i_B)
        {
            return new Vector3(i_A.x + i_B.x, i_A.y + i_B.y, i_A.z + i_B.z);
        }

        public static Vector3 operator -(Vector3 i_A, Vector3 i_B)
        {
            return new Vector3(i_A.x - i_B.x, i_A.y - i_B.y, i_A.z - i_B.z);
        }

        public static Vector3 operator *(Vector3 i_A, float i_D)
        {
            return new Vector3(i_A.x * i_D, i_A.y * i_D, i_A.z * i_D);
        }

        /// <summary>
        /// Moves from current towards target by at most maxDistanceDelta, without passing it.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 i_Current, Vector3 i_Target, float i_MaxDistanceDelta)
        {
            Vector3 toTarget = i_Target - i_Current;
            float distance = (float)Math.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
            if (distance <= i_MaxDistanceDelta || distance == 0f)
            {
                return i_Target;
            }
            return i_Current + toTarget * (i_MaxDistanceDelta / distance);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float i_X, float i_Y, float i_Width, float i_Height)
        {
            x = i_X;
            y = i_Y;
            width = i_Width;
            height = i_Height;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float i_Value, float i_Min, float i_Max)
        {
            return i_Value < i_Min ? i_Min : (i_Value > i_Max ? i_Max : i_Value);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds of the frame being run; set by Engine.Step.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// There is no way to set the seed in this stub, unlike Unity's Random.InitState.
        /// </summary>
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// An int from min to max, max left out (min when max is not above it).
        /// </summary>
        public static int Range(int i_Min, int i_Max)
        {
            return i_Max > i_Min ? s_Random.Next(i_Min, i_Max) : i_Min;
        }

        /// <summary>
        /// A float from min to max, both included.
        /// </summary>
        public static float Range(float i_Min, float i_Max)
        {
            return i_Min + (i_Max - i_Min) * (s_Random.Next(0, 16777217) / 16777216f);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float i_Time, float i_Value)
        {
            time = i_Time;
            value = i_Value;
        }
    }

    /// <summary>
    /// Evaluated linearly between keys, and held at the first and last values outside them.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] i_Keys)
        {
            m_Keys = i_Keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys; }
        }

        public float Evaluate(float i_Time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (i_Time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (i_Time <= m_Keys[i].time)
                {
                    Keyframe from = m_Keys[i - 1];
                    Keyframe to = m_Keys[i];
                    return from.value + (to.value - from.value) * (i_Time - from.time) / (to.time - from.time);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    [Serializable]
    public struct Hash128
    {
        [SerializeField]
        private string m_Value;

        public static Hash128 Parse(string i_Hash)
        {
            // The text is stored as given, and ToString returns it unchanged; Unity parses the hex
            // digits into a 128-bit value and prints that value back.
            Hash128 hash = new Hash128();
            hash.m_Value = i_Hash;
            return hash;
        }

        public override string ToString()
        {
            return m_Value;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// The engine's own layers, then the project's own layer (from its tag manager settings).
        /// </summary>
        private static readonly string[] s_LayerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Cutscene" };

        public static int NameToLayer(string i_LayerName)
        {
            return Array.IndexOf(s_LayerNames, i_LayerName);
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14
    }
}
