/*
 * Holds the difficulty settings per level, set in the inspector and looked up by level number.
 * Awake copies the array into a dictionary keyed by Level; lookups use the dictionary, or scan the
 * array when the key is missing. Each CupsShuffleDifficultyInfo pairs speed and event-time ranges
 * with curves for their progression; -1 marks a value that has not been set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CupsShuffleDifficultyData : MonoBehaviour
{
    [SerializeField]
    private CupsShuffleDifficultyInfo[] m_DifficultyInfos = new CupsShuffleDifficultyInfo[0];

    private Dictionary<int, CupsShuffleDifficultyInfo> m_Difficulties = new Dictionary<int, CupsShuffleDifficultyInfo>();

    #region Unity Methods
    /// <summary>
    /// Dictionary.Add throws on a repeated Level, so every entry in the array needs its own level
    /// number.
    /// </summary>
    private void Awake()
    {
        for(int i = 0; i < m_DifficultyInfos.Length; ++i)
        {
            m_Difficulties.Add(m_DifficultyInfos[i].Level, m_DifficultyInfos[i]);
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Returns the settings for i_Level, or null when no entry has that level.
    /// </summary>
    public CupsShuffleDifficultyInfo GetDifficultyInfo(int i_Level)
    {
        if(m_Difficulties.ContainsKey(i_Level) == true)
        {
            return m_Difficulties[i_Level];
        }
        else
        {
            // The scan also answers calls made before Awake has filled the dictionary.
            for (int i = 0; i < m_DifficultyInfos.Length; ++i)
            {
                if(m_DifficultyInfos[i].Level == i_Level)
                {
                    return m_DifficultyInfos[i];
                }
            }
            return null;
        }
    }
    #endregion
}

[System.Serializable]
public class CupsShuffleDifficultyInfo
{
    [Tooltip("Progression curve of the characters speed")]
    [SerializeField]
    public AnimationCurve m_CharacterSpeedProgression = null;
    [Tooltip("Progression curve of the event spawning time")]
    [SerializeField]
    public AnimationCurve m_EventSpeedProgression = null;

    [Tooltip("Identifier of the difficulty")]
    [SerializeField]
    public int m_Level = -1;

    [Tooltip("Minimum running speed of the characters")]
    [SerializeField]
    public float m_MinCharacterSpeed = -1;
    [Tooltip("Maximum running speed of the characters")]
    [SerializeField]
    public float m_MaxCharacterSpeed = -1;

    [Tooltip("Minimum time before starting a running event")]
    [SerializeField]
    public float m_MinEventTime = -1;
    [Tooltip("Maximum time before starting a running event")]
    [SerializeField]
    public float m_MaxEventTime = -1;
    [Tooltip("Time factor that tweaks the time it takes before starting a running event")]
    [SerializeField]
    public float m_EventTimeMargin = -1;

    public int Level => m_Level;

    #region Character Speed
    public float MinimumCharacterSpeed => m_MinCharacterSpeed;
    public float MaximumCharacterSpeed => m_MaxCharacterSpeed;
    public AnimationCurve CharacterSpeedProgression => m_CharacterSpeedProgression;
    #endregion
    #region Event Speed
    /// <summary>
    /// Despite the EventSpeed names, these return the minimum and maximum times before a running
    /// event.
    /// </summary>
    public float MinimumEventSpeed => m_MinEventTime;
    public float MaximumEventSpeed => m_MaxEventTime;
    public AnimationCurve EventSpeedProgression => m_EventSpeedProgression;
    #endregion
    public float EventTimeMargin => m_EventTimeMargin;
}
