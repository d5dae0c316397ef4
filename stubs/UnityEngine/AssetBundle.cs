// Stand-in for the Unity engine, which cannot be had here: asset bundles in a plain text format of
// the stand-in's own. A bundle file is UTF-8 text, one entry a line, words split by spaces:
//   asset <path>                        an asset the bundle holds; LoadAsset gives what the host
//                                       placed under that path in Resources
//   bundle <name> <hash> [<dep> ...]    in a manifest: a bundle of the build, its hash and its
//                                       direct dependencies
// A file with "bundle" lines holds the asset "AssetBundleManifest". Empty lines and lines starting
// with # are skipped. A bundle's name is its file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly HashSet<string> m_AssetPaths = new HashSet<string>();
        private AssetBundleManifest m_Manifest;
        private bool m_Unloaded;

        internal static AssetBundle Read(string i_Name, byte[] i_Data)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = i_Name;
            foreach (string line in Encoding.UTF8.GetString(i_Data).Split('\n'))
            {
                string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length >= 2 && words[0] == "asset")
                {
                    bundle.m_AssetPaths.Add(words[1]);
                }
                else if (words.Length >= 3 && words[0] == "bundle")
                {
                    if (bundle.m_Manifest == null)
                    {
                        bundle.m_Manifest = new AssetBundleManifest();
                    }
                    bundle.m_Manifest.Add(words);
                }
            }
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string i_Path)
        {
            AssetBundle bundle = File.Exists(i_Path) ? Read(Path.GetFileName(i_Path), File.ReadAllBytes(i_Path)) : null;
            return new AssetBundleCreateRequest(bundle);
        }

        public T LoadAsset<T>(string i_Name) where T : Object
        {
            if (m_Unloaded)
            {
                return null;
            }
            if (m_Manifest != null && i_Name == "AssetBundleManifest")
            {
                return m_Manifest as T;
            }
            return m_AssetPaths.Contains(i_Name) ? Resources.Load<T>(i_Name) : null;
        }

        public void Unload(bool i_UnloadAllLoadedObjects)
        {
            m_Unloaded = true;
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle i_Bundle)
        {
            assetBundle = i_Bundle;
        }

        public AssetBundle assetBundle { get; private set; }
    }

    public sealed class AssetBundleManifest : Object
    {
        private readonly List<string> m_Bundles = new List<string>();
        private readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();
        private readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        internal void Add(string[] i_Words)
        {
            m_Bundles.Add(i_Words[1]);
            m_Hashes[i_Words[1]] = Hash128.Parse(i_Words[2]);
            m_Dependencies[i_Words[1]] = new ArraySegment<string>(i_Words, 3, i_Words.Length - 3).ToArray();
        }

        public string[] GetAllAssetBundles()
        {
            return m_Bundles.ToArray();
        }

        public string[] GetDirectDependencies(string i_AssetBundleName)
        {
            string[] dependencies;
            return m_Dependencies.TryGetValue(i_AssetBundleName, out dependencies) ? dependencies : new string[0];
        }

        public Hash128 GetAssetBundleHash(string i_AssetBundleName)
        {
            Hash128 hash;
            m_Hashes.TryGetValue(i_AssetBundleName, out hash);
            return hash;
        }
    }
}
