/*
 * Spawns the serialized prefab as a child on Awake, in edit mode too, and exposes the copy through
 * Value, which stays null without a prefab.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DesignGenerator : MonoBehaviour
{
    [SerializeField] private GameObject m_EditorAsset;
    private string m_Path;
    private GameObject m_AssetInstance;

    public GameObject Value => m_AssetInstance;

    private void Awake()
    {
        if (m_EditorAsset != null)
        {
            m_AssetInstance = Instantiate(m_EditorAsset, transform, false);
            // Drops the "(Clone)" suffix that Instantiate adds.
            m_AssetInstance.name = m_EditorAsset.name;
        }
    }
}
