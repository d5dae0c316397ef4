/*
 * Holds one sandwich tower level's tuning values, set on the asset in the inspector. Read-only
 * properties expose them, so other code cannot change them at runtime.
 */
using UnityEngine;

/// <summary>
/// The settings of a sandwich tower level.
/// </summary>
public class SandwichTowerMinigameData : MinigameData
{
    /// <summary>
    /// These initial values apply only until the asset's serialized values replace them.
    /// </summary>
    [SerializeField]
    private int m_Level = 1;
    [SerializeField]
    private float m_Time = 30f;
    [SerializeField]
    private float m_TimeBetweenSpawns = 3f;
    [SerializeField]
    private float m_SnapXDistance = 0.5f;
    [SerializeField]
    private float m_CollapseVelocity = 0.5f;
    /// <summary>
    /// Min and max read as a pair; they default to 4 and 8.
    /// </summary>
    [SerializeField]
    private int m_ObstacleSpawnIntervalMin = 4;
    [SerializeField]
    private int m_ObstacleSpawnIntervalMax = 8;
    [SerializeField]
    private int m_NumberOfIngredientsDestroyedByObstacle = 3;
    [SerializeField]
    private float m_DropZoneWidth = 0.5f;
    [SerializeField]
    private float m_DropZoneWidthIncreasePerMinute = 1f;

    /// <summary>
    /// Each getter returns its serialized field unchanged.
    /// </summary>
    public int Level => m_Level;
    public float Time => m_Time;
    public float TimeBetweenSpawns => m_TimeBetweenSpawns;
    public float SnapXDistance => m_SnapXDistance;
    public float CollapseVelocity => m_CollapseVelocity;
    public int ObstacleSpawnIntervalMin => m_ObstacleSpawnIntervalMin;
    public int ObstacleSpawnIntervalMax => m_ObstacleSpawnIntervalMax;
    public int NumberOfIngredientsDestroyedByObstacle => m_NumberOfIngredientsDestroyedByObstacle;
    public float DropZoneWidth => m_DropZoneWidth;
    public float DropZoneWidthIncreasePerMinute => m_DropZoneWidthIncreasePerMinute;
}
