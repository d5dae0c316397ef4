using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using DRAVATRO.Serialization;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.IO;

namespace DRAVATRO
{
	/// <summary>
	/// Main class to manage loading/unloading of assetBundles
	/// </summary>
	public sealed class AssetbundleManager : Singleton<AssetbundleManager>
	{
		/// <summary>
		/// A simple Assetbundle handler that tracks the number of references to the bundle
		/// and the bundle itself
		/// </summary>
		public class LoadedAssetbundle
		{
			public AssetBundle m_AssetBundle;
			public bool m_IsLoaded;
			public int m_ReferencedCount;

			public LoadedAssetbundle(AssetBundle assetBundle)
			{
				m_AssetBundle = assetBundle;
				m_ReferencedCount = 1;
				m_IsLoaded = (assetBundle != null);
			}
		}

		private string m_ServerPath;
		private string m_LocalPath;

		private string m_Platform;
		private bool m_IsReady = false;
		private bool m_InitLaunched = false;
		private bool m_DoNotUpdateProgress = false;
		private float m_RequestTimeout = 0;
		private UnityWebRequest m_WebRequest;
		private AssetBundleManifest m_Manifest;

		private Action<float> m_OnBundleLoadingProgression;
		private Action<AssetBundle> m_OnBundleLoaded;
		private Action<AssetBundle> m_OnBundleUnloaded;

		List<string> m_DependenciesUnloader = new List<string>();
		Dictionary<string, LoadedAssetbundle> m_Bundles = new Dictionary<string, LoadedAssetbundle>();

		public Dictionary<string, LoadedAssetbundle> Bundles
		{
			get { return m_Bundles; }
		}

		public override void Awake()
		{
			m_DontDestroyOnLoad = true;
			base.Awake();

			Initialize();
		}

		void Update()
		{
			// Alert upper classes of the download progression
			if (m_WebRequest != null && m_OnBundleLoadingProgression != null && !m_DoNotUpdateProgress)
			{
				m_OnBundleLoadingProgression(m_WebRequest.downloadProgress);
			}

			if (m_WebRequest != null)
			{
				m_RequestTimeout += Time.deltaTime;
			}

			if (m_RequestTimeout > 20.0f)
			{
				if (Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.MessagePopup) == null || Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.NoInternetPopup) == null)
				{
					FailurePopup();
				}
			}
		}

		/// <summary>
		/// Manager initialization.
		/// The server path can be passed through the method or built from the application version
		/// </summary>
		/// <param name="serverPath"> Server path to AssetBundles and Manifest</param>
		public void Initialize(string serverPath = null)
		{
			if (m_IsReady || m_InitLaunched)
			{
				return;
			}

			m_InitLaunched = true;
			m_LocalPath = "file:///" + Application.streamingAssetsPath + "/";
			m_LocalPath = ApplicationManager.GetApplicationPersistentDirectory() + "/";

#if UNITY_EDITOR && !UNITY_MOBILE
			m_Platform = "windows";
#else
			m_Platform = "android";
#endif

			if (!string.IsNullOrEmpty(serverPath))
			{
				m_ServerPath = serverPath;
			}
			else
			{
				string svnVersion = ApplicationSettings.GetSVNVersion();

				m_ServerPath = string.Format("https://s3.us-east-2.amazonaws.com/com.example.game.assetbundles/{0}/{1}/", svnVersion, m_Platform);
			}

			m_Platform = m_Platform + "_manifest";
			StartCoroutine(LoadManifest());
		}

		/// <summary>
		/// Load manifest that contains a list on available assetbundles
		/// </summary>
		private IEnumerator LoadManifest()
		{
			m_IsReady = false;

			using (m_WebRequest = UnityWebRequest.Get(m_ServerPath + m_Platform))
			{
				yield return m_WebRequest.SendWebRequest();

				if (!m_WebRequest.isNetworkError && !m_WebRequest.isHttpError)
				{
					File.WriteAllBytes(m_LocalPath + m_Platform, m_WebRequest.downloadHandler.data);
				}

				m_WebRequest = null;
			}

			// Load the manifest from persistent storage
			if (File.Exists(m_LocalPath + m_Platform))
			{
				var bundleLoadRequest = AssetBundle.LoadFromFileAsync(m_LocalPath + m_Platform);
				yield return bundleLoadRequest;

				AssetBundle myLoadedAssetBundle = bundleLoadRequest.assetBundle;

				// A corrupt file loads as no bundle, which counts as a missing manifest.
				m_Manifest = myLoadedAssetBundle != null ? myLoadedAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest") : null;
				if (m_Manifest == null)
					FailurePopup();
				else
					m_IsReady = true;

				if (myLoadedAssetBundle != null)
					myLoadedAssetBundle.Unload(false);
			}

			m_InitLaunched = false;
		}

		/// <summary>
		/// Returns the requested Assetbundle loaded in memory
		/// </summary>
		/// <param name="bundleName">Name of the requested assetbundle</param>
		public AssetBundle GetAssetBundle(string bundleName)
		{
			if (m_Bundles.ContainsKey(bundleName) && m_Bundles[bundleName].m_IsLoaded)
			{
				return m_Bundles[bundleName].m_AssetBundle;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Unloads the asset bundle.
		/// </summary>
		/// <returns>The asset bundle.</returns>
		/// <param name="bundleName">Bundle name.</param>
		/// <param name="forceUnload">If set to <c>true</c> force unload.</param>
		public Coroutine UnloadAssetBundle(string bundleName, bool forceUnload)
        {
			return StartCoroutine(UnloadAssetBundleCoroutine(bundleName, forceUnload));
        }

		/// <summary>
		/// Loads the assetbundle
		/// </summary>
		/// <param name="bundleName">Name of the requested assetbundle</param>
		/// <param name="i_OnFailure">An action to describe what to do in case the assetbundle is not found</param>
		public Coroutine LoadAssetBundle(string bundleName, Action i_OnFailure = null)
		{
			return StartCoroutine(LoadAssetbundleCoroutine(bundleName, i_OnFailure));
		}


		/// <summary>
		/// Check if the given asset bundle exist in the current version
		/// </summary>
		/// <param name="i_Bundle">The bundle to check</param>
		public bool CheckIfAssetBundleExists(string i_Bundle)
		{
			if (m_Manifest == null)
			{
				return false;
			}

			foreach (string bundles in m_Manifest.GetAllAssetBundles())
			{
				if (bundles == i_Bundle)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Main method to manage loading of AssetBundles
		/// </summary>
		/// <param name="bundleName">Name of the requested assetbundle</param>
		/// <param name="i_OnFailure">An action to describe what to do in case the assetbundle is not found</param>
		private IEnumerator LoadAssetbundleCoroutine(string bundleName, Action i_OnFailure = null)
		{
			if (!m_IsReady)
			{
				if (i_OnFailure != null)
				{
					i_OnFailure.Invoke();
				}

				FailurePopup();
				yield break;
			}

			// First, get the list of all dependencies
			List<string> dependencies = new List<string>();
			dependencies.Add(bundleName);
			int dependenciesCount = dependencies.Count;

			for (int dependencyIndex = 0; dependencyIndex < dependenciesCount; )
			{
				string dependency = dependencies[dependencyIndex];
				bool dependenciesAdded = false;

				// Loop in dependencies and add to our list if we find a new one
				foreach (string dep in m_Manifest.GetDirectDependencies(dependency))
				{
					if (!dependencies.Contains(dep))
					{
						dependenciesAdded = true;

						// Insert the new dependency just before the parent bundle, so the parent
						// bundle will be loaded AFTER dependencies
						dependencies.Insert(dependencyIndex, dep);

						// Loop additionel time to check if we miss depedency from the new dependency otherwise use it and assure correct order
						dependenciesCount++;
					}
				}

				// To avoid going through dependencies we already went through, only look through
				// the dependency list if we have added new dependency in this iteration
				if (dependenciesAdded)
				{
					continue;
				}

				// Going forward in the list
				dependencyIndex++;

				// Now done with dependency list organization,
				// check if the dependency asset bundle is already loaded
				if (!m_Bundles.ContainsKey(dependency))
				{
					m_Bundles.Add(dependency, new LoadedAssetbundle(null));

					string urlDep = m_ServerPath + dependency;

					// m_WebRequest holds one download at a time, so a load waits for the one under way.
					while (m_WebRequest != null)
					{
						yield return null;
					}

					yield return StartCoroutine(DownloadAssetBundle(urlDep, m_Manifest.GetAssetBundleHash(dependency), i_OnFailure));

					try
					{
						m_Bundles[dependency].m_AssetBundle = DownloadHandlerAssetBundle.GetContent(m_WebRequest);
						m_Bundles[dependency].m_IsLoaded = true;

						// Alert upper classes the bundle has loaded
						if (m_OnBundleLoaded != null)
						{
							m_OnBundleLoaded(m_Bundles[dependency].m_AssetBundle);
						}
					}
					catch (Exception)
					{
						// Error, assetbundle was not found!
						m_Bundles[dependency].m_AssetBundle = null;
						m_Bundles[dependency].m_IsLoaded = false;
					}

					m_WebRequest.Dispose();
					m_WebRequest = null;
				}
				else
				{
					// Just add a reference since the bundle is already loaded
					m_Bundles[dependency].m_ReferencedCount++;

					while (m_Bundles[dependency].m_IsLoaded == false)
					{
						yield return null;
					}
				}
			}
		}

		/// <summary>
		/// Ask to download an assetbundle
		/// </summary>
		/// <param name="i_BundleUrl">The bundle Url</param>
		/// <param name="i_BundleHash">The hash of the bundle in the manifest</param>
		/// <param name="i_OnFailure">The failure action to be done in case the download failed</param>
		private IEnumerator DownloadAssetBundle(string i_BundleUrl, Hash128 i_BundleHash, Action i_OnFailure = null)
		{
			m_WebRequest = UnityWebRequest.GetAssetBundle(i_BundleUrl, i_BundleHash, 0);
			m_DoNotUpdateProgress = false;

			yield return m_WebRequest.SendWebRequest();

			if (m_WebRequest.isHttpError || m_WebRequest.isNetworkError)
			{
				if (i_OnFailure != null)
				{
					i_OnFailure.Invoke();
				}

				LoadingWindow loading = (LoadingWindow)Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.IntroLoadingWindow);
				if (loading == null)
				{
					loading = (LoadingWindow)Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.LoadingWindow);
				}

				if (loading != null)
				{
					if (Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.MessagePopup) == null || Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.NoInternetPopup) == null)
					{
						FailurePopup();
						while (Singleton<WindowManager>.Instance.ActiveWindows.Contains(WindowID.ID.NoInternetPopup))
						{
							yield return new WaitForSeconds(1.0f);
						}
					}
				}
			}
			else
			{
				m_RequestTimeout = 0;
			}

			AssetBundle downloaded;
			try
			{
				downloaded = DownloadHandlerAssetBundle.GetContent(m_WebRequest);
			}
			catch (Exception)
			{
				downloaded = null;
				Retry();
			}
			if (downloaded != null && m_WebRequest.isDone)
			{
				yield return null;
			}
		}



		/// <summary>
		/// The actual asset bundle unloader
		/// </summary>
		/// <param name="bundleName">The associated asset bundle name</param>
		/// <param name="forceUnload">Is the unload is forced?</param>
		private IEnumerator UnloadAssetBundleCoroutine(string bundleName, bool forceUnload)
		{
			if (m_Bundles.ContainsKey(bundleName))
			{
				// First, get the list of all dependencies
				m_DependenciesUnloader.Clear();
				m_DependenciesUnloader.Add(bundleName);
				int dependenciesCount = m_DependenciesUnloader.Count;

				for (int dependencyIndex = 0; dependencyIndex < dependenciesCount; )
				{
					string dependency = m_DependenciesUnloader[dependencyIndex];
					bool dependenciesAdded = false;

					// Loop in dependencies and add to our list if we find a new one
					foreach (string dep in m_Manifest.GetDirectDependencies(dependency))
					{
						if (!m_DependenciesUnloader.Contains(dep))
						{
							dependenciesAdded = true;

							// Insert the new dependency just before the parent bundle
							m_DependenciesUnloader.Insert(dependencyIndex, dep);

							// Loop additionel time to check if we miss depedency from the new dependency otherwise use it and assure correct order
							dependenciesCount++;
						}
					}

					// To avoid going through dependencies we already went through, only look through
					// the dependency list if we have added new dependency in this iteration
					if (dependenciesAdded)
					{
						continue;
					}

					// Going forward in the list
					dependencyIndex++;


					if (m_Bundles.ContainsKey(dependency))
					{
						if (--m_Bundles[dependency].m_ReferencedCount == 0)
						{
							// First, wait that the bundle finish to load
							while (m_Bundles[dependency].m_IsLoaded == false)
							{
								yield return null;
							}

							// Unload the asset bundle
							m_Bundles[dependency].m_AssetBundle.Unload(forceUnload);

							// Alert upper classes the bundle has unloaded
							if (m_OnBundleUnloaded != null)
							{
								m_OnBundleUnloaded(m_Bundles[dependency].m_AssetBundle);
							}

							m_Bundles.Remove(dependency);
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the no internet popup, which retries the loading when closed
		/// </summary>
		private void FailurePopup()
		{
			if (!Singleton<WindowManager>.Instance.ActiveWindows.Contains(WindowID.ID.NoInternetPopup))
			{
				Singleton<WindowManager>.Instance.AddWindow(WindowID.ID.NoInternetPopup);
				MessagePopup popup = (MessagePopup)Singleton<WindowManager>.Instance.GetWindow(WindowID.ID.NoInternetPopup);
				popup.callbackEnd += Retry;
				GameObject smoke = GameObject.Find("fxSmoke");
				if (smoke != null)
				{
					GameObject.Destroy(smoke);
				}
			}
		}

		private void Retry()
		{
			if (m_WebRequest != null)
			{
				m_WebRequest.Abort();
				m_WebRequest.Dispose();
				m_WebRequest = null;
			}

			StopAllCoroutines();
			foreach (string bundleName in new List<string>(m_Bundles.Keys))
			{
				if (!m_Bundles[bundleName].m_IsLoaded)
				{
					m_Bundles.Remove(bundleName);
				}
			}
			m_InitLaunched = false;
			m_IsReady = false;
			Initialize();
			m_RequestTimeout = 0;
			LoadingWindow.m_NextWindow = WindowID.ID.TitleWindow;
			LoadingWindow.m_NextBundlesToLoad.Add("costumebonanza");
			LoadingWindow.m_NextBundlesToLoad.Add("interactiveobjects");
			LoadingWindow.m_NextBundlesToLoad.Add("additionalcharacters");
			LoadingWindow.m_NextBundlesToLoad.Add("additionalcostumes");
			LoadingWindow.m_NextBundlesToLoad.Add("generic");
			Singleton<WindowManager>.Instance.RemoveWindow(WindowID.ID.LoadingWindow, false);
			Singleton<WindowManager>.Instance.RemoveWindow(WindowID.ID.IntroLoadingWindow, false);
			Singleton<WindowManager>.Instance.AddWindow(WindowID.ID.IntroLoadingWindow);
		}

		#region ActionManagement

		/// <summary>
		/// Registers the on bundle loading progression.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void RegisterOnBundleLoadingProgression(Action<float> i_Action)
		{
			m_OnBundleLoadingProgression += i_Action;
		}

		/// <summary>
		/// Unregisters the on bundle loading progression.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void UnregisterOnBundleLoadingProgression(Action<float> i_Action)
		{
			m_OnBundleLoadingProgression -= i_Action;
		}

		/// <summary>
		/// Registers the on bundle loaded.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void RegisterOnBundleLoaded(Action<AssetBundle> i_Action)
		{
			m_OnBundleLoaded += i_Action;
		}

		/// <summary>
		/// Unregisters the on bundle loaded.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void UnregisterOnBundleLoaded(Action<AssetBundle> i_Action)
		{
			m_OnBundleLoaded -= i_Action;
		}

		/// <summary>
		/// Registers the on bundle unloaded.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void RegisterOnBundleUnloaded(Action<AssetBundle> i_Action)
		{
			m_OnBundleUnloaded += i_Action;
		}

		/// <summary>
		/// Unregisters the on bundle unloaded.
		/// </summary>
		/// <param name="i_Action">The action.</param>
		public void UnregisterOnBundleUnloaded(Action<AssetBundle> i_Action)
		{
			m_OnBundleUnloaded -= i_Action;
		}

		#endregion
	}
}
