using UnityEngine;

/// <summary>
/// The settings of a minigame in a mystery.
/// </summary>
public class MinigameData : ScriptableObject
{
}
