using UnityEngine;

/// <summary>
/// A piece that the sandwich tower drops onto the stack.
/// </summary>
public class Ingredient : MonoBehaviour
{
}
