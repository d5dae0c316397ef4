using UnityEngine;

/// <summary>
/// The backdrop sprites of a sandwich tower level.
/// </summary>
public class SandwichTowerBackgroundData : MonoBehaviour
{
    public ResourcesAsset m_BackgroundSprite;
    public ResourcesAsset m_TilingBackgroundSprite;
    public ResourcesAsset m_AccessoryTilingBackgroundSprite;
}
