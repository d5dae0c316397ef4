/*
 * Checks the cups shuffle minigame's door and character, difficulty lookup by level, and the
 * sandwich tower loader. NewDoor, NewCharacter and NewSandwichTower build each component from
 * parts named after its serialized fields, write private fields with Engine.Set, and register
 * assets at paths with SceneBuilder.Place before activating the object, so the component wakes
 * fully wired. Runs and timed effects are driven with SceneBuilder.Run and Engine.Step, and the
 * assertions read positions, triggers and events raised during those steps.
 */
using System.Collections.Generic;
using DRAVATRO;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class MinigameTests
    {
        /// <summary>
        /// The level 2 folder, which matches the m_Level of 2 given to the mystery's data below.
        /// </summary>
        private const string LEVEL_PATH = "Assets/Prefabs/SandwichTower/Levels/2/";

        public MinigameTests()
        {
            SceneBuilder.NewScene();
        }

        /// <summary>
        /// Builds a door whose character goal sits at (i_X, 1, 0), with a tap pointer prefab
        /// registered as its asset.
        /// </summary>
        private static CupsShuffleDoor NewDoor(float i_X)
        {
            CupsShuffleDoor door = SceneBuilder.NewObject<CupsShuffleDoor>("Door");
            SceneBuilder.Part<Animator>(door, "m_Animator");
            SceneBuilder.Part<FingerInput>(door, "m_Input");
            SceneBuilder.Part<Transform>(door, "m_CharacterGoalTransform").localPosition = new Vector3(i_X, 1f, 0f);
            SceneBuilder.Part<Transform>(door, "m_FXTransform");
            // The prefab must be placed at the path before Asset resolves that path for
            // m_TapPointerFX.
            SceneBuilder.Place("Assets/FX/TapPointer.prefab", Engine.NewAsset("TapPointer"));
            Engine.Set(door, "m_TapPointerFX", SceneBuilder.Asset("Assets/FX/TapPointer.prefab"));
            door.gameObject.SetActive(true);
            return door;
        }

        /// <summary>
        /// Builds a character with a Run animator parameter, a running sound and a running voice
        /// line, and the audio controller that voice line needs to play.
        /// </summary>
        private static CupsShuffleCharacter NewCharacter(string i_Name)
        {
            // Loads the generic bundle and makes a controller holding the voice line that StartRun
            // plays.
            SceneBuilder.LoadBundles(SceneBuilder.NewBundleServer(), "generic");
            TestAudio.NewController("vo_daphne_mysteryselector_idle");
            CupsShuffleCharacter character = SceneBuilder.NewObject<CupsShuffleCharacter>(i_Name);
            SceneBuilder.PartObject(character, "m_Visual");
            // Declaring only Run makes HasParameter true for Run and false for any other name,
            // such as Jump.
            SceneBuilder.Part<Animator>(character, "m_Animator").parameters = new[] { new AnimatorControllerParameter { name = "Run" } };
            SceneBuilder.Part<AudioSource>(character, "m_RunningAudio");
            SceneBuilder.Place("Assets/Audio/Running.wav", new AudioClip());
            Engine.Set(character, "m_RunningAudioAsset", SceneBuilder.Asset("Assets/Audio/Running.wav"));
            Engine.Set(character, "m_RunningVoId", "vo_daphne_mysteryselector_idle");
            Engine.Set(character, "m_MoveAdd", 0.3f);
            SceneBuilder.AddChild(character, "rootNODE");
            character.gameObject.SetActive(true);
            return character;
        }

        [Fact]
        public void Door_OpensAndClosesByItsAnimation_OrAtOnceWhenAlreadyThere()
        {
            CupsShuffleDoor door = NewDoor(0f);
            Animator animator = door.transform.FindNode("Animator").GetComponent<Animator>();
            int opened = 0;
            int closed = 0;
            door.OnOpened += d => opened++;
            door.OnClosed += d => closed++;

            // Closing an already closed door raises OnClosed at once, with no animation.
            door.Close();
            Assert.Equal(1, closed);
            // Opening a closed door sets the Open trigger and waits: OnOpened is raised only by
            // the OnDoor_Opened animation event.
            door.Open();
            Assert.True(animator.IsTriggerSet("Open"));
            Assert.Equal(0, opened);
            door.OnDoor_Opened();
            // Opening an already open door raises OnOpened at once, bringing the count to 2.
            door.Open();
            Assert.Equal(2, opened);
            // Closing an open door sets the Close trigger and waits, so closed stays at 1.
            door.Close();
            Assert.True(animator.IsTriggerSet("Close"));
            Assert.Equal(1, closed);
        }

        [Fact]
        public void Door_PlacesItsHiddenTapPointer_RelaysTaps_ShowsItsCharacters_AndPauses()
        {
            CupsShuffleDoor door = NewDoor(0f);
            CupsShuffleDoor clicked = null;
            door.OnClick += d => clicked = d;
            CupsShuffleCharacter character = NewCharacter("Velma");
            character.Init(door);

            // Init records the side and creates the tap pointer clone hidden until ShowTapPointer.
            door.Init(SideType.Right);
            Assert.Equal(SideType.Right, door.Side);
            GameObject pointer = door.transform.FindNode("TapPointer(Clone)").gameObject;
            Assert.False(pointer.activeSelf);
            door.ShowTapPointer();
            Assert.True(pointer.activeSelf);

            // A pointer down on the door's input is relayed as OnClick with the door itself.
            door.transform.FindNode("Input").GetComponent<FingerInput>().OnPointerDown(new PointerEventData());
            Assert.Same(door, clicked);
            door.ShowCharacters();
            Assert.True(character.Visual.activeSelf);
            // Pausing sets the door animator's speed to 0, and resuming sets it back to 1.
            door.OnPause();
            Assert.Equal(0f, door.transform.FindNode("Animator").GetComponent<Animator>().speed);
            door.OnResume();
            Assert.Equal(1f, door.transform.FindNode("Animator").GetComponent<Animator>().speed);
        }

        [Fact]
        public void Character_RunsToTheDoorsGoalOffsetBySide_ThenStopsAndReportsIt()
        {
            // The start door's goal is at x -2 and the goal door's is at x 2, with the goal door
            // on the right side.
            CupsShuffleDoor start = NewDoor(-2f);
            CupsShuffleDoor goal = NewDoor(2f);
            goal.Init(SideType.Right);
            CupsShuffleCharacter character = NewCharacter("Velma");
            CupsShuffleCharacter arrived = null;
            character.OnRunEnd += c => arrived = c;

            // Init puts the character at the start door's goal, hides its visual, adds the running
            // effect on the Cutscene layer and loads the Running clip.
            character.Init(start);
            Assert.Equal(-2f, character.transform.position.x);
            Assert.False(character.Visual.activeSelf);
            Transform effect = character.transform.FindNode("fxShuffleRunning(Clone)");
            Assert.Equal(LayerMask.NameToLayer("Cutscene"), effect.gameObject.layer);
            Assert.Equal("Running", character.GetComponentInChildren<AudioSource>().clip.name);

            // StartRun moves the character from the start door's list into the goal door's, turns
            // it to -90 degrees and starts the Run trigger, the running sound and the voice line.
            character.StartRun(goal, 2f);
            AudioSource running = character.GetComponentInChildren<AudioSource>();
            Assert.True(running.isPlaying);
            Assert.True(TestAudio.IsPlaying(RenneVan.AudioID_Global.vo_daphne_mysteryselector_idle));
            Assert.Equal(new[] { character }, goal.Characters);
            Assert.Empty(start.Characters);
            Assert.Equal(-90f, character.transform.localEulerAngles.y);
            Assert.True(character.Animator.IsTriggerSet("Run"));
            Assert.True(character.HasParameter("Run"));
            Assert.False(character.HasParameter("Jump"));
            // Pausing stops the running sound; resuming lets the run carry on.
            character.OnPause();
            Assert.False(running.isPlaying);
            character.OnResume();

            // One second in, the character is at x 0, and no arrival has been raised yet.
            SceneBuilder.Run(1f);
            Assert.Equal(0f, character.transform.position.x, 3);
            Assert.Null(arrived);
            // By 2.2 seconds the run has ended: OnRunEnd is raised with the character, and the
            // sound and Running flag are off.
            SceneBuilder.Run(1.2f);
            Assert.Same(character, arrived);
            Assert.False(running.isPlaying);
            Assert.False(character.Running);
        }

        [Fact]
        public void CrimsonCloak_IsSmaller_AndMirroredOnlyWhileRunning()
        {
            CupsShuffleDoor goal = NewDoor(1f);
            goal.Init(SideType.Right);
            CupsShuffleCharacter character = NewCharacter("CrimsonCloak");
            // The running audio is cleared, so this run happens without a running sound source.
            Engine.Set(character, "m_RunningAudio", null);
            character.Init(NewDoor(0f));
            // The CrimsonCloak visual is scaled to 0.75.
            Assert.Equal(0.75f, character.Visual.transform.localScale.x);

            // While running, its x scale is mirrored to -0.75, and half a second later it is back
            // to 0.75.
            character.StartRun(goal, 10f);
            Assert.Equal(-0.75f, character.Visual.transform.localScale.x);
            SceneBuilder.Run(0.5f);
            Assert.Equal(0.75f, character.Visual.transform.localScale.x);
        }

        [Fact]
        public void Character_RevealAnimationEvents_AreRaised()
        {
            CupsShuffleCharacter character = NewCharacter("Velma");
            List<string> reveals = new List<string>();
            character.OnRevealIN += c => reveals.Add("IN");
            character.OnRevealOUT += c => reveals.Add("OUT");

            // The two animation-event methods raise OnRevealIN and OnRevealOUT, in the order they
            // are called.
            character.OnReveal_IN();
            character.OnReveal_OUT();

            Assert.Equal(new[] { "IN", "OUT" }, reveals);
        }

        [Fact]
        public void Difficulty_IsFoundByLevel_BeforeAndAfterAwake()
        {
            CupsShuffleDifficultyData data = SceneBuilder.NewObject<CupsShuffleDifficultyData>("Difficulty");
            // Entries are written before the object wakes, so the lookup below is tried both
            // before and after Awake.
            Engine.Set(data, "m_DifficultyInfos", new[] { new CupsShuffleDifficultyInfo { m_Level = 1 }, new CupsShuffleDifficultyInfo { m_Level = 2, m_MaxCharacterSpeed = 6f } });

            Assert.Equal(6f, data.GetDifficultyInfo(2).MaximumCharacterSpeed);
            data.gameObject.SetActive(true);
            Assert.Equal(6f, data.GetDifficultyInfo(2).MaximumCharacterSpeed);
            // A level with no entry gives null.
            Assert.Null(data.GetDifficultyInfo(5));
        }

        private static SandwichTowerLoader NewSandwichTower()
        {
            // Registers a sandwichtower bundle holding the level's background data and two
            // ingredient prefabs, of which only Bomb carries ObstacleIngredient, then builds the
            // loader with three sprite renderers.
            BundleServer server = new BundleServer();
            SandwichTowerBackgroundData background = SceneBuilder.NewPrefab<SandwichTowerBackgroundData>("BackgroundData");
            background.m_BackgroundSprite = SceneBuilder.Asset("Assets/Art/Sky.png");
            background.m_TilingBackgroundSprite = SceneBuilder.Asset("Assets/Art/Wall.png");
            background.m_AccessoryTilingBackgroundSprite = SceneBuilder.Asset("Assets/Art/Shelf.png");
            foreach (string sprite in new[] { "Sky", "Wall", "Shelf" })
            {
                SceneBuilder.Place("Assets/Art/" + sprite + ".png", new Sprite());
            }
            SceneBuilder.Place(LEVEL_PATH + "Background/BackgroundData.prefab", background.gameObject);
            SceneBuilder.Place(LEVEL_PATH + "Bread.prefab", SceneBuilder.NewPrefab<Ingredient>("Bread").gameObject);
            SceneBuilder.Place(LEVEL_PATH + "Bomb.prefab", SceneBuilder.NewPrefab<Ingredient>("Bomb").gameObject).AddComponent<ObstacleIngredient>();
            // The bundle has no dependencies, given as an empty array, and lists the three asset
            // paths under the level folder.
            server.AddBundle("sandwichtower", new string[0], LEVEL_PATH + "Background/BackgroundData.prefab", LEVEL_PATH + "Bread.prefab", LEVEL_PATH + "Bomb.prefab");
            SceneBuilder.LoadBundles(server, "sandwichtower");

            SandwichTowerLoader loader = SceneBuilder.NewObject<SandwichTowerLoader>("SandwichTower");
            loader.m_Background = SceneBuilder.AddChild(loader, "Background").AddComponent<SpriteRenderer>();
            loader.m_TilingBackground = SceneBuilder.AddChild(loader, "Tiling").AddComponent<SpriteRenderer>();
            loader.m_AccessoryBackground = SceneBuilder.AddChild(loader, "Accessory").AddComponent<SpriteRenderer>();
            // Bread and Bomb are listed in this order as the loader's object names.
            loader.ObjectNames.AddRange(new[] { "Bread", "Bomb" });
            loader.gameObject.SetActive(true);
            return loader;
        }

        [Fact]
        public void SandwichTower_LoadsTheLevelOfTheCurrentMystery_AndSpawnsWithinAWideningDropZone()
        {
            SandwichTowerLoader loader = NewSandwichTower();
            SandwichTowerMinigameData data = new SandwichTowerMinigameData();
            // Level 2 and a 45-second time; the obstacle interval is fixed at 2, and the drop zone
            // starts at width 0 and widens by 60 per minute.
            Engine.Set(data, "m_Level", 2);
            Engine.Set(data, "m_Time", 45f);
            Engine.Set(data, "m_ObstacleSpawnIntervalMin", 2);
            Engine.Set(data, "m_ObstacleSpawnIntervalMax", 2);
            Engine.Set(data, "m_DropZoneWidth", 0f);
            Engine.Set(data, "m_DropZoneWidthIncreasePerMinute", 60f);
            // Selecting the mystery that holds this data makes the loader read its level, time and
            // drop zone from it.
            MysteryManager.Instance.m_Mysteries.Add(new Mystery { CurrentMinigameData = data });
            MysteryManager.Instance.m_Mysteries[0].LinkedAsset.m_Name = "Mystery1";
            MysteryManager.Instance.SelectMystery("Mystery1");

            // Loading takes the 45-second time and the background sprites from the level's data.
            loader.LoadIngredients();
            Assert.Equal(45f, loader.TimeInSeconds);
            Assert.Equal("Sky", loader.m_Background.sprite.name);
            Assert.Equal("Shelf", loader.m_AccessoryBackground.sprite.name);

            // The first spawn is bread and the second is the bomb, with the obstacle interval
            // fixed at 2.
            Ingredient first = loader.SpawnIngredient(10);
            Ingredient second = loader.SpawnIngredient(10);
            Assert.Null(first.GetComponent<ObstacleIngredient>());
            Assert.NotNull(second.GetComponent<ObstacleIngredient>());
            // With the drop zone width still 0, the spawn lands exactly at x 0.
            Assert.Equal(0f, first.transform.position.x);
            Assert.Equal(8.5f, first.transform.position.y, 3);

            // One second at 60 per minute widens the zone by one unit, so 20 spawns all land
            // within -1 to 1, and at least one lands off centre.
            Engine.Step(1f);
            List<float> offsets = new List<float>();
            for (int i = 0; i < 20; i++)
            {
                offsets.Add(loader.SpawnIngredient(0).transform.position.x);
            }
            Assert.All(offsets, x => Assert.InRange(x, -1f, 1f));
            Assert.Contains(offsets, x => x != 0f);
        }

        [Fact]
        public void SandwichTower_WithoutSandwichTowerData_KeepsItsSerializedValues()
        {
            SandwichTowerLoader loader = NewSandwichTower();
            // With no mystery selected, the loader needs its folder path set directly; the
            // trailing slash is trimmed.
            loader.ObjectFolderPath = LEVEL_PATH.TrimEnd('/');

            // Without sandwich tower data, the serialized values stay: 30 seconds, a minimum
            // interval of 4, and the Wall tiling sprite.
            loader.LoadIngredients();

            Assert.Equal(30f, loader.TimeInSeconds);
            Assert.Equal(4, loader.ObstacleSpawnIntervalMin);
            Assert.Equal("Wall", loader.m_TilingBackground.sprite.name);
        }
    }
}
