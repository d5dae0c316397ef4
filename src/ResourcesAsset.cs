using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A reference to an asset by its path, loaded through Resources when needed.
/// </summary>
[Serializable]
public class ResourcesAsset
{
    public string m_AssetPath = string.Empty;

    /// <summary>
    /// The asset's file name without its extension.
    /// </summary>
    public string GetObjectName()
    {
        return Path.GetFileNameWithoutExtension(m_AssetPath);
    }

    public T Load<T>() where T : UnityEngine.Object
    {
        return Resources.Load<T>(m_AssetPath);
    }

    public T Instantiate<T>(Transform i_Parent, bool i_InstantiateInWorldSpace) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(Load<T>(), i_Parent, i_InstantiateInWorldSpace);
    }
}
