/*
 * Builds in code what a loaded scene and its prefabs would hold, filling private serialized fields
 * by name through Engine.Set, and drives frames and button taps. Scene singletons come from
 * NewObject inactive, get their fields, and are only then activated, so their Awake sees the
 * values. Every temporary folder goes through NewFolder and stays listed in s_Folders until
 * DeleteFolders removes it; BundleServer writes its bundles and manifest into one, and LoadBundles
 * points the AssetbundleManager at that folder's file URL. Part and PartObject name each child
 * after its field minus the two-character prefix, which is how Find and Tap reach it later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CostumeSystem;
using DRAVATRO;
using DRAVATRO.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the engine and the editor would do for the game: the objects of its scene and its
    /// prefabs with their serialized fields set, built in code; frames; taps.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// NewBundleServer appends 1 to 3 and ".png", giving MysterySelectorCellBG_1.png up to
        /// MysterySelectorCellBG_3.png.
        /// </summary>
        public const string CELL_BACKGROUND_PATH = "Assets/Art/Textures/Menus/MysterySelectorCellBG_";
        public const string SELECTOR_BACKGROUND_PATH = "Assets/Art/Textures/Menus/MysterySelectorBG.png";
        public const string RUNNING_FX_PATH = "Assets/Art/FX/Resources/fxShuffleRunning.prefab";
        /// <summary>
        /// Both the characters built in Program and every costume's CharacterInfos come from this
        /// array, so each character built has an entry that CostumeCharacter.Equip can look up by
        /// name.
        /// </summary>
        public static readonly string[] CHARACTERS = { "ScoobyDoo", "Shaggy" };

        /// <summary>
        /// Folders made by NewFolder since the last DeleteFolders: in Program's run, the persistent
        /// data path, the announcement folder and the bundle server's folder.
        /// </summary>
        private static readonly List<string> s_Folders = new List<string>();

        #region Scene
        /// <summary>
        /// Empties the scene and starts a new run: a new persistent folder, the network on, no
        /// bundles queued, and the main camera.
        /// </summary>
        public static void NewScene()
        {
            // The engine is cleared before the old folders are deleted and a fresh one becomes
            // persistentDataPath, so a second NewScene starts from an empty scene and a new
            // folder.
            Engine.Clear();
            DeleteFolders();
            Application.persistentDataPath = NewFolder();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // The queue is reached through the type, so bundles queued in an earlier run would
            // otherwise still be waiting.
            LoadingWindow.m_NextBundlesToLoad.Clear();
            new GameObject("Main Camera").AddComponent<Camera>();
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call makes a distinct
            // folder under the system temp path.
            string folder = Path.Combine(Path.GetTempPath(), "ggm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            s_Folders.Add(folder);
            return folder;
        }

        public static void DeleteFolders()
        {
            foreach (string folder in s_Folders)
            {
                // Deletes recursively, taking everything written inside, such as the bundle files
                // and the announcement file.
                Directory.Delete(folder, true);
            }
            // Emptying the list makes a second call do nothing.
            s_Folders.Clear();
        }

        public static void Run(float i_Seconds, float i_DeltaTime = 0.05f)
        {
            // Rounds rather than truncates, since 0.5f / 0.05f in floating point can fall just
            // under 10; Run(0.5f) steps 10 frames, Run(0.2f) 4 and Run(8f) 160, and a span under
            // half a step steps none.
            int frames = (int)Math.Round(i_Seconds / i_DeltaTime);
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(i_DeltaTime);
            }
        }

        /// <summary>
        /// A scene object kept inactive, so that its fields can be set before its Awake, as the
        /// engine loads a scene; SetActive(true) wakes it.
        /// </summary>
        public static T NewObject<T>(string i_Name) where T : Component
        {
            GameObject gameObject = new GameObject(i_Name);
            gameObject.SetActive(false);
            return gameObject.AddComponent<T>();
        }

        public static T NewPrefab<T>(string i_Name) where T : Component
        {
            // Prefabs come from Engine.NewAsset and are not activated here; they are handed to
            // managers as field values or placed in Resources.
            return Engine.NewAsset(i_Name).AddComponent<T>();
        }

        public static GameObject AddChild(Component i_Parent, string i_Name)
        {
            GameObject child = new GameObject(i_Name);
            // worldPositionStays false keeps the child's local position, rotation and scale as
            // they are instead of adjusting them for the parent.
            child.transform.SetParent(i_Parent.transform, false);
            return child;
        }

        /// <summary>
        /// A child holding one of the owner's serialized parts, named after the field.
        /// </summary>
        public static T Part<T>(Component i_Owner, string i_Field) where T : Component
        {
            // Substring(2) drops the field's first two characters: "m_TitleLabel" becomes the
            // child "TitleLabel" that Find and Tap later look for.
            GameObject child = AddChild(i_Owner, i_Field.Substring(2));
            T part = child.GetComponent<T>();
            // If the new child already carries a T, that component is used instead of adding
            // another.
            if (part == null)
            {
                part = child.AddComponent<T>();
            }
            // The part is then written into the owner's field of that name.
            Engine.Set(i_Owner, i_Field, part);
            return part;
        }

        public static GameObject PartObject(Component i_Owner, string i_Field)
        {
            GameObject part = AddChild(i_Owner, i_Field.Substring(2));
            Engine.Set(i_Owner, i_Field, part);
            return part;
        }

        public static T Place<T>(string i_Path, T i_Asset) where T : UnityEngine.Object
        {
            // The asset takes the file name without its extension: ".../MysterySelectorBG.png" is
            // named "MysterySelectorBG".
            i_Asset.name = Path.GetFileNameWithoutExtension(i_Path);
            Resources.Place(i_Path, i_Asset);
            return i_Asset;
        }

        public static ResourcesAsset Asset(string i_Path)
        {
            // Only the path is stored; the asset is loaded later by whoever holds the reference,
            // as Costume.LoadData does.
            return new ResourcesAsset { m_AssetPath = i_Path };
        }

        public static T Find<T>(Component i_Root, string i_Name)
        {
            // FindNode searches all depths and takes the first match; with no node of that name it
            // returns null and this line throws.
            return i_Root.transform.FindNode(i_Name).GetComponent<T>();
        }

        public static void Tap(Component i_Root, string i_ButtonName)
        {
            // The tap is an OnPointerClick with an empty event, which runs the listeners added to
            // that button with AddPersistentListener.
            Find<EventButton>(i_Root, i_ButtonName).OnPointerClick(new PointerEventData());
        }
        #endregion

        #region Asset bundles
        /// <summary>
        /// A server folder with the "generic" bundle (the selector's cell backgrounds and the
        /// running effect) and one bundle per mystery that depends on it.
        /// </summary>
        public static BundleServer NewBundleServer()
        {
            BundleServer server = new BundleServer();
            // The generic bundle lists the running effect first, then the three cell backgrounds
            // added below.
            List<string> generic = new List<string> { RUNNING_FX_PATH };
            for (int i = 1; i <= 3; i++)
            {
                string path = CELL_BACKGROUND_PATH + i + ".png";
                // Each listed background is also placed in Resources under the same path it has in
                // the bundle listing.
                Place(path, new Sprite());
                generic.Add(path);
            }
            Place(RUNNING_FX_PATH, Engine.NewAsset("fxShuffleRunning"));
            // generic depends on nothing; its file gets one line per asset path.
            server.AddBundle("generic", new string[0], generic.ToArray());
            for (int i = 1; i <= 3; i++)
            {
                // Each mystery bundle holds no assets and depends on generic; the names mystery1
                // to mystery3 match the m_Bundle values set in NewMystery.
                server.AddBundle("mystery" + i, new[] { "generic" });
            }
            return server;
        }

        /// <summary>
        /// Points the AssetbundleManager at the server and loads the bundles one after another, as
        /// LoadingWindow does.
        /// </summary>
        public static AssetbundleManager LoadBundles(BundleServer i_Server, params string[] i_Names)
        {
            AssetbundleManager manager = AssetbundleManager.Instance;
            Engine.Step(0.05f);
            // Initialize gets the server folder's file URL; each load after it then gets four
            // frames of 0.05 s before the next one starts.
            manager.Initialize(i_Server.Url);
            Run(0.2f);
            foreach (string bundleName in i_Names)
            {
                manager.LoadAssetBundle(bundleName);
                Run(0.2f);
            }
            return manager;
        }
        #endregion

        #region Windows and mysteries
        /// <summary>
        /// The WindowManager with a prefab for every window.
        /// </summary>
        public static WindowManager NewWindowManager()
        {
            WindowManager manager = NewObject<WindowManager>("WindowManager");
            List<BaseWindow> prefabs = new List<BaseWindow>();
            // Every WindowID value gets a prefab whose m_ID is that value, so each id has an entry
            // in the prefab list, in enum order.
            foreach (WindowID.ID id in Enum.GetValues(typeof(WindowID.ID)))
            {
                BaseWindow window = NewWindowPrefab(id);
                window.m_ID = id;
                prefabs.Add(window);
            }
            // The list is set while the manager is still inactive, before SetActive wakes it.
            Engine.Set(manager, "m_WindowPrefabs", prefabs);
            manager.gameObject.SetActive(true);
            return manager;
        }

        private static BaseWindow NewWindowPrefab(WindowID.ID i_ID)
        {
            // Selector, loading, popup and age-gate ids get their own types and parts; every other
            // id gets a bare BaseWindow with the id's name.
            switch (i_ID)
            {
                case WindowID.ID.MysterySelectorWindow:
                    return NewSelectorPrefab();
                case WindowID.ID.LoadingWindow:
                case WindowID.ID.IntroLoadingWindow:
                    return NewPrefab<LoadingWindow>(i_ID.ToString());
                case WindowID.ID.MessagePopup:
                case WindowID.ID.NoInternetPopup:
                    MessagePopup popup = NewPrefab<MessagePopup>(i_ID.ToString());
                    Part<TextMeshProUGUI>(popup, "m_TitleLabel");
                    Part<TextMeshProUGUI>(popup, "m_TextLabel");
                    // The close button has no field; it is a child named CloseButton whose click
                    // calls the popup's OnClick_Close.
                    AddChild(popup, "CloseButton").AddComponent<EventButton>().m_OnClick.AddPersistentListener(popup.OnClick_Close);
                    return popup;
                case WindowID.ID.AgeGatePopup:
                    AgeGatePopup gate = NewPrefab<AgeGatePopup>(i_ID.ToString());
                    Part<TextMeshProUGUI>(gate, "m_DigitsLabel");
                    return gate;
                default:
                    return NewPrefab<BaseWindow>(i_ID.ToString());
            }
        }

        private static MysterySelectorWindow NewSelectorPrefab()
        {
            MysterySelectorWindow selector = NewPrefab<MysterySelectorWindow>("MysterySelectorWindow");
            // The background renderer is a part, while its sprite is given as a ResourcesAsset
            // path to a sprite placed in Resources.
            Part<SpriteRenderer>(selector, "m_Background");
            Place(SELECTOR_BACKGROUND_PATH, new Sprite());
            Engine.Set(selector, "m_BackgroundSprite", Asset(SELECTOR_BACKGROUND_PATH));
            foreach (string label in new[] { "m_MysteryTitleLabel", "m_ViewsLabel", "m_StarsLabel", "m_DownloadNowLabel", "m_MoreToComeLabel" })
            {
                Part<TextMeshProUGUI>(selector, label);
            }
            Part<Image>(selector, "m_StarImage");
            Part<Image>(selector, "m_CellBG");
            // The solved image carries its own child, SolvedAnimator, with an Animator.
            AddChild(Part<Image>(selector, "m_MysterySolvedImg"), "SolvedAnimator").AddComponent<Animator>();
            foreach (string animator in new[] { "m_LockAnim", "m_CellphoneAnim", "m_ScreenSwipeFxAnimator", "m_BonanzaCoinIconAnimator" })
            {
                Part<Animator>(selector, animator);
            }
            PartObject(selector, "m_PreviewMarker");
            Part<FingerInput>(selector, "m_SwipeCollider");
            // Play and Download both call OnClick_Play; they are held in GameObject fields, with
            // the EventButton added to the object afterwards.
            PartObject(selector, "m_PlayButton").AddComponent<EventButton>().m_OnClick.AddPersistentListener(selector.OnClick_Play);
            PartObject(selector, "m_DownloadButton").AddComponent<EventButton>().m_OnClick.AddPersistentListener(selector.OnClick_Play);
            // Next, Previous and Back are EventButton fields; Tap(selector, "NextButton") reaches
            // the Next one by its stripped name.
            Part<EventButton>(selector, "m_NextButton").m_OnClick.AddPersistentListener(selector.OnClick_Next);
            Part<EventButton>(selector, "m_PreviousButton").m_OnClick.AddPersistentListener(selector.OnClick_Previous);
            Part<EventButton>(selector, "m_BackButton").m_OnClick.AddPersistentListener(selector.OnClick_Back);
            // Settings has no field and can be found only by its name.
            AddChild(selector, "SettingsButton").AddComponent<EventButton>().m_OnClick.AddPersistentListener(selector.OnClick_Settings);
            Engine.Set(selector, "m_MysterySolved_Check", new Sprite { name = "Check" });
            Engine.Set(selector, "m_MysterySolved_Uncheck", new Sprite { name = "Uncheck" });
            Engine.Set(selector, "m_MoreToComeSprite", new Sprite { name = "MoreToCome" });
            Engine.Set(selector, "m_TitleMats", new[] { new Material { name = "Title1" }, new Material { name = "Title2" } });
            return selector;
        }

        /// <summary>
        /// Three mysteries: the first solved, the second under way, the third locked and not
        /// downloaded yet.
        /// </summary>
        public static List<Mystery> NewMysteries()
        {
            // Mysteries are appended to the MysteryManager singleton's own list, so calling this
            // twice gives six.
            List<Mystery> mysteries = MysteryManager.Instance.m_Mysteries;
            // Arguments are number, locked, solved, stars, highest location done and game count:
            // mystery 1 is solved with 12 of 15 stars and location index 2, the last of three,
            // done.
            mysteries.Add(NewMystery(1, false, true, 12, 2, 12));
            // Mystery 2 has 3 stars, location 0 done and a game count of 6.
            mysteries.Add(NewMystery(2, false, false, 3, 0, 6));
            // Mystery 3 is locked, and so not downloaded, with no stars and -1 for no location
            // done.
            mysteries.Add(NewMystery(3, true, false, 0, -1, 12));
            return mysteries;
        }

        private static Mystery NewMystery(int i_Number, bool i_Locked, bool i_Solved, int i_Stars, int i_HighestLocationDone, int i_GameCount)
        {
            // Downloaded mirrors not Locked, and followers scale with the number: 1000, 2000 and
            // 3000.
            Mystery mystery = new Mystery
            {
                Locked = i_Locked,
                Solved = i_Solved,
                Downloaded = !i_Locked,
                UpToDate = true,
                EarnedStars = i_Stars,
                TotalStars = 15,
                AmountOfFollowers = 1000 * i_Number,
                Locations = new List<string> { "Park", "Diner", "Museum" },
                HighestLocationDone = i_HighestLocationDone
            };
            mystery.LinkedAsset.m_Name = "Mystery" + i_Number;
            mystery.LinkedAsset.m_Bundle = "mystery" + i_Number;
            mystery.LinkedAsset.m_SelectorID = WindowID.ID.LocationSelectorWindow;
            mystery.Info.m_GameCount = i_GameCount;
            return mystery;
        }
        #endregion

        #region Costumes
        /// <summary>
        /// A costume prefab placed in Resources, worn on the head bone for a Head costume and on the
        /// root bone otherwise, by every character.
        /// </summary>
        public static ResourcesAsset NewCostume<T>(string i_Name, CostumeType i_Type, CostumeBonusType i_Bonus, int i_BonusValue) where T : CostumeData
        {
            // The generic type lets a CostumeData subclass be built with the same fields.
            T data = NewPrefab<T>(i_Name);
            data.m_CostumeName = i_Name;
            // Type and bonus are stored as their enum names, such as "Head" and "IncreaseTimer".
            data.m_Type = i_Type.ToString();
            data.m_BonusType = i_Bonus.ToString();
            data.m_BonusValue = i_BonusValue;
            data.m_BasePrice = 100;
            // The visual is a child of the prefab; CostumeCharacter.Equip copies it onto the
            // character's bone.
            data.m_Visual = AddChild(data, i_Name + "Visual");
            data.m_ItemIconInfo = new ItemIconInfo { m_Scale = new Vector3(2f, 2f, 2f) };
            foreach (string character in CHARACTERS)
            {
                data.m_CharactersInfos[character] = new CostumeData.CharacterInfo
                {
                    m_CharacterName = character,
                    m_BoneName = i_Type == CostumeType.Head ? "Head" : "Root",
                    m_Position = new Vector3(0f, 0.5f, 0f)
                };
            }
            string path = "Assets/Prefabs/Costumes/" + i_Name + ".prefab";
            // The prefab's object is placed in Resources under that path, and the returned
            // ResourcesAsset points at the same path.
            Place(path, data.gameObject);
            return Asset(path);
        }

        /// <summary>
        /// The CostumeManager with its data holder listing the costumes, and a bonus data for each
        /// bonus type.
        /// </summary>
        public static CostumeManager NewCostumeManager(params ResourcesAsset[] i_Costumes)
        {
            CostumeDataHolder holder = NewPrefab<CostumeDataHolder>("CostumeDataHolder");
            // The holder lists the costumes by their Resources paths, in the order given.
            holder.m_CostumeDataInfos.AddRange(i_Costumes);
            List<CostumeBonusData> bonuses = new List<CostumeBonusData>();
            // One CostumeBonusData per CostumeBonusType value, named like "IncreaseTimerBonus".
            foreach (CostumeBonusType type in Enum.GetValues(typeof(CostumeBonusType)))
            {
                CostumeBonusData bonus = NewPrefab<CostumeBonusData>(type + "Bonus");
                bonus.m_BonusType = type.ToString();
                bonuses.Add(bonus);
            }
            CostumeManager manager = NewObject<CostumeManager>("CostumeManager");
            // Both fields are set before SetActive, so the manager wakes with the holder and the
            // bonus data.
            Engine.Set(manager, "m_DataPrefab", holder);
            Engine.Set(manager, "m_BonusData", bonuses.ToArray());
            manager.gameObject.SetActive(true);
            return manager;
        }

        /// <summary>
        /// A character with a Root bone and a Head bone under it; it registers in its Start.
        /// </summary>
        public static CostumeCharacter NewCharacter(string i_Name)
        {
            // Built active rather than through NewObject; the name set just after AddComponent
            // still comes before Start, where the character registers.
            CostumeCharacter character = new GameObject(i_Name).AddComponent<CostumeCharacter>();
            Engine.Set(character, "m_CharacterName", i_Name);
            // Head sits under Root; FindNode searches all depths, so Equip finds either bone by
            // name.
            AddChild(AddChild(character, "Root").transform, "Head");
            return character;
        }
        #endregion

        #region Costume bonanza
        /// <summary>
        /// The CostumeBonanzaManager with its event dates, its announcement source pointed at a
        /// file holding the announcement, and its Start run.
        /// </summary>
        public static CostumeBonanzaManager NewBonanza(DateTime i_Start, DateTime i_End, string i_Announcement)
        {
            // The announcement goes into a file named announcements in a new tracked folder.
            string file = Path.Combine(NewFolder(), "announcements");
            File.WriteAllText(file, i_Announcement);
            CostumeBonanzaManager bonanza = new GameObject("CostumeBonanzaManager").AddComponent<CostumeBonanzaManager>();
            // The file's URI followed by "?": anything appended to the prefix becomes a query, and
            // the path still names the file.
            bonanza.m_SourceURLPrefix = new Uri(file).AbsoluteUri + "?";
            // Both dates are written as sortable "s" strings, to the second.
            Engine.Set(bonanza, "m_StartDateAsTicks", i_Start.ToString("s"));
            Engine.Set(bonanza, "m_EndDateAsTicks", i_End.ToString("s"));
            // One frame is stepped so the manager's Start runs with these values.
            Engine.Step(0.05f);
            return bonanza;
        }

        public static string Announcement(DateTime i_Start, DateTime i_End, string i_Description)
        {
            // Builds a one-item JSON list by concatenation; the description goes in as is, between
            // quotes.
            return "{\"items\": [{\"startDate\": \"" + i_Start.ToString("s") + "\", \"endDate\": \"" + i_End.ToString("s")
                + "\", \"description\": \"" + i_Description + "\"}]}";
        }

        /// <summary>
        /// The van's bonanza panel; its timer label is the timer object.
        /// </summary>
        public static MysteryVanCostumeBonanzaHandler NewVanPanel()
        {
            MysteryVanCostumeBonanzaHandler panel = NewObject<MysteryVanCostumeBonanzaHandler>("BonanzaPanel");
            // The timer object is the timer label's own GameObject, so the two are one object.
            Engine.Set(panel, "m_BonanzaTimerObject", Part<TextMeshProUGUI>(panel, "m_BonanzaTimerText").gameObject);
            Part<TextMeshProUGUI>(panel, "m_BonanzaEventText");
            Part<Animator>(panel, "m_BonanzaPanelAnimator");
            PartObject(panel, "m_BonanzaLights");
            // Activated only after every field is set.
            panel.gameObject.SetActive(true);
            return panel;
        }
        #endregion
    }

    /// <summary>
    /// A folder of asset bundles and their manifest, in the engine stand-in's text format.
    /// </summary>
    public sealed class BundleServer
    {
        /// <summary>
        /// Grows by one line per AddBundle, and the whole manifest file is rewritten each time.
        /// </summary>
        private readonly List<string> m_Manifest = new List<string>();

        public BundleServer()
        {
            Folder = SceneBuilder.NewFolder();
        }

        public string Folder { get; }

        public string Url
        {
            // The trailing slash marks the URI as a folder, so relative names resolve inside it
            // rather than beside it.
            get { return new Uri(Folder + "/").AbsoluteUri; }
        }

        public void AddBundle(string i_Name, string[] i_Dependencies, params string[] i_AssetPaths)
        {
            // The bundle file is named after the bundle and holds one "asset <path>" line per
            // asset; a bundle with none gets an empty file.
            File.WriteAllLines(Path.Combine(Folder, i_Name), Array.ConvertAll(i_AssetPaths, path => "asset " + path));
            // The middle field is the bundle's 1-based position as 32 hex digits: generic, added
            // first, gets 31 zeros and a 1, and its line ends in a space because it has no
            // dependencies.
            m_Manifest.Add("bundle " + i_Name + " " + (m_Manifest.Count + 1).ToString("x32") + " " + string.Join(" ", i_Dependencies));
            File.WriteAllLines(Path.Combine(Folder, "android_manifest"), m_Manifest);
        }
    }
}
