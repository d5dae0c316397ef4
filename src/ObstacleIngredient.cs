using UnityEngine;

/// <summary>
/// Marks an ingredient as a hazard that knocks pieces off the stack.
/// </summary>
public class ObstacleIngredient : MonoBehaviour
{
}
