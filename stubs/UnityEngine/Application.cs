// Stand-in for the Unity engine, which cannot be had here: Application, whose paths, version and
// reachability the host may set (the device would give them), and Resources, which gives the
// assets the host placed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.GetTempPath();
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version { get; set; } = "1.0";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// The device would open the URL; the stand-in writes it to the console.
        /// </summary>
        public static void OpenURL(string i_Url)
        {
            Console.WriteLine("OpenURL " + i_Url);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static T Load<T>(string i_Path) where T : Object
        {
            Object asset;
            return s_Assets.TryGetValue(i_Path, out asset) ? As<T>(asset) : null;
        }

        /// <summary>
        /// Stand-in only: the host puts an asset under a path.
        /// </summary>
        public static void Place(string i_Path, Object i_Asset)
        {
            s_Assets[i_Path] = i_Asset;
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }

        /// <summary>
        /// The asset itself, or for a component type that component of the asset's GameObject.
        /// </summary>
        private static T As<T>(Object i_Asset) where T : Object
        {
            GameObject gameObject = i_Asset as GameObject;
            if (gameObject != null && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return gameObject.GetComponent<T>();
            }
            return i_Asset as T;
        }
    }
}
