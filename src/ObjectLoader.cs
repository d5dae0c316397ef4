using System.Collections.Generic;
using DRAVATRO;
using UnityEngine;

/// <summary>
/// Loads the objects named in m_ObjectNames from a folder of the loaded asset bundles.
/// </summary>
public class ObjectLoader : MonoBehaviour
{
    [SerializeField]
    protected string m_ObjectFolderPath = string.Empty;
    [SerializeField]
    private List<string> m_ObjectNames = new List<string>();

    public string ObjectFolderPath
    {
        get { return m_ObjectFolderPath; }
        set { m_ObjectFolderPath = value; }
    }

    public List<string> ObjectNames
    {
        get { return m_ObjectNames; }
    }

    /// <summary>
    /// Sets what the loader needs before it loads; a loader with its own data overrides it.
    /// </summary>
    protected virtual void FetchAttributes()
    {
    }

    protected List<T> LoadObjects<T>(List<string> i_Names, string i_Extension) where T : Object
    {
        List<T> objects = new List<T>();
        foreach (string objectName in i_Names)
        {
            T loaded = LoadFromBundle<T>(m_ObjectFolderPath + "/" + objectName, i_Extension);
            if (loaded != null)
            {
                objects.Add(loaded);
            }
        }
        return objects;
    }

    /// <summary>
    /// The asset at that path in the first loaded bundle that holds it, or null.
    /// </summary>
    protected T LoadFromBundle<T>(string i_Path, string i_Extension) where T : Object
    {
        foreach (AssetbundleManager.LoadedAssetbundle bundle in AssetbundleManager.Instance.Bundles.Values)
        {
            T asset = bundle.m_IsLoaded ? bundle.m_AssetBundle.LoadAsset<T>(i_Path + i_Extension) : null;
            if (asset != null)
            {
                return asset;
            }
        }
        return null;
    }
}
