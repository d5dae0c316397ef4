/*
 * Checks the asset bundle manager against a local bundle server. Each test starts from a new scene
 * and window manager, with a server that holds a small dependency chain plus one bundle whose file
 * is gone. The helpers follow each manager call with SceneBuilder.Run, so the work it starts gets
 * frames of simulated time. The tests cover the kept manifest, dependency order and reference
 * counts, and unloading. They also cover how failed or stalled downloads open the NoInternetPopup,
 * and how closing it retries through the intro loading window.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DRAVATRO;
using DRAVATRO.Assetbundles;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A scene rule that names bundles, as the game's managers do for AssetbundleForScene.
    /// </summary>
    public class SceneBundleRules : Singleton<SceneBundleRules>
    {
        /// <summary>
        /// Always gives the same two names; the last test finds this method by its name through
        /// reflection, so renaming it breaks that lookup.
        /// </summary>
        public List<string> GetBundles()
        {
            return new List<string> { "characters", "props" };
        }
    }

    public class AssetbundleTests
    {
        /// <summary>
        /// The bundles the intro loading window may bring in on a retry; after repeated retries,
        /// every key of the manager's bundle table must be one of these.
        /// </summary>
        private static readonly string[] DEFAULT_BUNDLES = { "costumebonanza", "interactiveobjects", "additionalcharacters", "additionalcostumes", "generic" };

        private readonly BundleServer m_Server;
        private readonly List<string> m_Loaded = new List<string>();
        private readonly List<string> m_Unloaded = new List<string>();
        private AssetbundleManager m_Manager;

        public AssetbundleTests()
        {
            SceneBuilder.NewScene();
            SceneBuilder.NewWindowManager();
            m_Server = new BundleServer();
            // The second argument lists dependencies: shared needs base, and a and b both need
            // shared; a also holds an Assets/A.prefab entry.
            m_Server.AddBundle("base", new string[0]);
            m_Server.AddBundle("shared", new[] { "base" });
            m_Server.AddBundle("a", new[] { "shared" }, "Assets/A.prefab");
            m_Server.AddBundle("b", new[] { "shared" });
            m_Server.AddBundle("missing", new string[0]);
            // The missing bundle is registered and then its file is removed, so the server still
            // lists it while any download of it fails.
            File.Delete(Path.Combine(m_Server.Folder, "missing"));
            NewManager();
        }

        /// <summary>
        /// Records each loaded and unloaded bundle's name in callback order, which the tests
        /// compare with exact sequences, then steps one 0.05 s frame before anything else runs.
        /// </summary>
        private void NewManager()
        {
            m_Manager = AssetbundleManager.Instance;
            m_Manager.RegisterOnBundleLoaded(bundle => m_Loaded.Add(bundle.name));
            m_Manager.RegisterOnBundleUnloaded(bundle => m_Unloaded.Add(bundle.name));
            Engine.Step(0.05f);
        }

        private void Initialize()
        {
            m_Manager.Initialize(m_Server.Url);
            SceneBuilder.Run(0.2f);
        }

        private void Load(string i_Bundle)
        {
            m_Manager.LoadAssetBundle(i_Bundle);
            SceneBuilder.Run(1f);
        }

        private void FailADownloadInside(WindowID.ID i_LoadingWindow)
        {
            Initialize();
            // Queued in LoadingWindow's static list before the window opens, so the window then
            // tries the bundle whose file was deleted.
            LoadingWindow.m_NextBundlesToLoad.Add("missing");
            WindowManager.Instance.AddWindow(i_LoadingWindow);
            SceneBuilder.Run(0.2f);
        }

        private static void CloseNoInternetPopup()
        {
            SceneBuilder.Tap(WindowManager.Instance.GetWindow(WindowID.ID.NoInternetPopup), "CloseButton");
        }

        private static void AssertRetried()
        {
            // A retry means the intro loading window is open and set to lead to the title window,
            // with the queue of failed bundles emptied.
            Assert.Contains(WindowID.ID.IntroLoadingWindow, WindowManager.Instance.ActiveWindows);
            Assert.Equal(WindowID.ID.TitleWindow, LoadingWindow.m_NextWindow);
            Assert.Empty(LoadingWindow.m_NextBundlesToLoad);
        }

        [Fact]
        public void Manifest_IsDownloadedAndKept_AndTheKeptCopyServesWhenTheServerIsOut()
        {
            Initialize();
            Assert.True(m_Manager.CheckIfAssetBundleExists("a"));
            Assert.False(m_Manager.CheckIfAssetBundleExists("c"));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "android_manifest")));

            Engine.Clear();
            // The fresh manager is never given the server's URL, so finding b is expected to come
            // from the manifest file kept from the first run.
            NewManager();
            SceneBuilder.Run(0.2f);

            Assert.True(m_Manager.CheckIfAssetBundleExists("b"));
        }

        [Fact]
        public void LoadAssetBundle_LoadsDependenciesFirst_EachOnce_AndCountsReferences()
        {
            List<float> progress = new List<float>();
            m_Manager.RegisterOnBundleLoadingProgression(progress.Add);
            // Placed before loading, so that LoadAsset on bundle a returns this object, named A.
            Resources.Place("Assets/A.prefab", Engine.NewAsset("A"));
            Initialize();

            // Not run on its own: a and b are under way together, yet base and shared must each
            // appear only once in the load order.
            m_Manager.LoadAssetBundle("a");
            Load("b");

            Assert.Equal(new[] { "base", "shared", "a", "b" }, m_Loaded);
            Assert.Equal("A", m_Manager.GetAssetBundle("a").LoadAsset<GameObject>("Assets/A.prefab").name);
            // shared is counted once for a and once for b; b is referenced only by its own load.
            Assert.Equal(2, m_Manager.Bundles["shared"].m_ReferencedCount);
            Assert.Equal(1, m_Manager.Bundles["b"].m_ReferencedCount);
            Assert.Contains(1f, progress);
        }

        [Fact]
        public void UnloadAssetBundle_KeepsADependencyThatAnotherBundleStillUses()
        {
            Initialize();
            Load("a");
            Load("b");

            m_Manager.UnloadAssetBundle("a", false);
            Assert.Equal(new[] { "a" }, m_Unloaded);
            Assert.Null(m_Manager.GetAssetBundle("a"));
            Assert.NotNull(m_Manager.GetAssetBundle("shared"));

            m_Manager.UnloadAssetBundle("b", false);
            // Releasing b frees its chain: base and shared are expected to unload before b itself.
            Assert.Equal(new[] { "a", "base", "shared", "b" }, m_Unloaded);
            Assert.Empty(m_Manager.Bundles);
        }

        [Fact]
        public void LoadBeforeTheManifest_OpensNoInternetPopupOnce_AndClosingItRetries()
        {
            // Both loads come before any manifest exists; together they must open a single popup,
            // not two.
            m_Manager.LoadAssetBundle("a");
            m_Manager.LoadAssetBundle("b");
            Assert.Single(WindowManager.Instance.ActiveWindows, WindowID.ID.NoInternetPopup);

            CloseNoInternetPopup();

            AssertRetried();
        }

        [Fact]
        public void ABundleMissingFromTheServer_WhileLoading_OpensNoInternetPopup_AndClosingItRetries()
        {
            FailADownloadInside(WindowID.ID.LoadingWindow);
            Assert.Contains(WindowID.ID.NoInternetPopup, WindowManager.Instance.ActiveWindows);
            Assert.Null(m_Manager.GetAssetBundle("missing"));

            CloseNoInternetPopup();

            AssertRetried();
            // Closing the popup also removes the loading window that failed, and the missing
            // bundle leaves no entry behind.
            Assert.DoesNotContain(WindowID.ID.LoadingWindow, WindowManager.Instance.ActiveWindows);
            Assert.False(m_Manager.Bundles.ContainsKey("missing"));
        }

        [Fact]
        public void AFailedDownload_CallsTheLoadsFailureAction()
        {
            Initialize();
            bool failed = false;

            m_Manager.LoadAssetBundle("missing", () => failed = true);
            SceneBuilder.Run(0.2f);

            Assert.True(failed);
        }

        [Fact]
        public void AFailedDownloadInTheIntroLoadingWindow_EachCloseOfThePopupTriesTheDefaultsAgain()
        {
            FailADownloadInside(WindowID.ID.IntroLoadingWindow);

            // Each round closes the popup and gives the retry five seconds; the popup is expected
            // back each time, and only default bundles may end up loaded.
            for (int i = 0; i < 2; i++)
            {
                CloseNoInternetPopup();
                SceneBuilder.Run(5f);
            }

            Assert.Equal(new[] { WindowID.ID.IntroLoadingWindow, WindowID.ID.NoInternetPopup }, WindowManager.Instance.ActiveWindows);
            Assert.NotEmpty(m_Manager.Bundles);
            Assert.All(m_Manager.Bundles.Keys, bundleName => Assert.Contains(bundleName, DEFAULT_BUNDLES));
        }

        [Fact]
        public void ARequestUnderWayFor20Seconds_OpensNoInternetPopup()
        {
            // Port 0 lets the system pick a free port. The listener accepts the connection but
            // never replies, so nothing arrives, and the popup is checked just before and just
            // after 20 seconds of waiting.
            TcpListener silentServer = new TcpListener(IPAddress.Loopback, 0);
            silentServer.Start();
            m_Manager.Initialize("http://127.0.0.1:" + ((IPEndPoint)silentServer.LocalEndpoint).Port + "/");

            SceneBuilder.Run(19.5f);
            Assert.DoesNotContain(WindowID.ID.NoInternetPopup, WindowManager.Instance.ActiveWindows);
            SceneBuilder.Run(1f);
            Assert.Contains(WindowID.ID.NoInternetPopup, WindowManager.Instance.ActiveWindows);

            CloseNoInternetPopup();
            AssertRetried();
            silentServer.Stop();
        }

        [Fact]
        public void LoadingWindow_LoadsItsBundles_RemovesAWindow_OpensTheNextAndCloses()
        {
            Initialize();
            WindowManager.Instance.AddWindow(WindowID.ID.MysteryVanWindow);
            // These static fields set up the loading window before it is added: the bundles to
            // load, a window to remove and the window to open next.
            LoadingWindow.m_NextBundlesToLoad.Add("a");
            LoadingWindow.m_ToRemove = WindowID.ID.MysteryVanWindow;
            LoadingWindow.m_NextWindow = WindowID.ID.TitleWindow;

            WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
            SceneBuilder.Run(0.5f);

            Assert.NotNull(m_Manager.GetAssetBundle("a"));
            Assert.Empty(LoadingWindow.m_NextBundlesToLoad);
            Assert.Equal(new[] { WindowID.ID.TitleWindow }, WindowManager.Instance.ActiveWindows);
        }

        [Fact]
        public void GetAllAssetbundleNames_GivesTheDynamicCallsNamesThenItsOwn()
        {
            AssetbundleForScene scene = new AssetbundleForScene();
            scene.m_AssetbundleNames.Add("generic");
            scene.m_DynamicCalls.Add(new AssetbundleForScene.DynamicCall(typeof(SceneBundleRules), typeof(SceneBundleRules).GetMethod("GetBundles")));

            Assert.Equal(new[] { "characters", "props", "generic" }, scene.GetAllAssetbundleNames());
        }
    }
}
