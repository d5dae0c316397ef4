/*
 * Checks the costume manager: putting costume visuals on character bones, slot conflicts including
 * a full-body set, shared costumes, bonus totals, reset, purchase checks, and reading owned and
 * worn costumes back after a save. BuildCostumes makes five costumes and two characters and steps
 * once; the constructor and the save test both call it, so m_Manager and m_Scooby always point at
 * the latest build. Equip resolves a costume by name before handing it to the manager, and Worn
 * lists names in the order the manager returns them.
 */
using System.Collections.Generic;
using CostumeSystem;
using DRAVATRO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CostumeTests
    {
        /// <summary>
        /// Replaced each time BuildCostumes runs.
        /// </summary>
        private CostumeManager m_Manager;
        /// <summary>
        /// The ScoobyDoo character made by the latest BuildCostumes; a later
        /// NewCharacter("ScoobyDoo") does not change this field.
        /// </summary>
        private CostumeCharacter m_Scooby;

        public CostumeTests()
        {
            SceneBuilder.NewScene();
            BuildCostumes();
        }

        /// <summary>
        /// The costume manager with five costumes and both characters registered, as a run starts.
        /// </summary>
        private void BuildCostumes()
        {
            // The last number is the bonus value: CowboyHat 2 and ChefScarf 4 sum to the additive
            // total of 6 checked below.
            m_Manager = SceneBuilder.NewCostumeManager(
                SceneBuilder.NewCostume<CostumeData>("CowboyHat", CostumeType.Head, CostumeBonusType.IncreaseTimer, 2),
                SceneBuilder.NewCostume<CostumeData>("ChefScarf", CostumeType.Accessory, CostumeBonusType.IncreaseTimer, 4),
                SceneBuilder.NewCostume<InflatableDuckCostumeData>("InflatableDuck", CostumeType.Body, CostumeBonusType.None, 0),
                SceneBuilder.NewCostume<CostumeData>("Scuba", CostumeType.Body, CostumeBonusType.MoreHints, 1),
                SceneBuilder.NewCostume<CostumeData>("RaptorSuit", CostumeType.All, CostumeBonusType.None, 0));
            m_Scooby = SceneBuilder.NewCharacter("ScoobyDoo");
            SceneBuilder.NewCharacter("Shaggy");
            // One frame lets the manager and characters finish setting up before any costume is
            // equipped.
            Engine.Step(0.05f);
        }

        /// <summary>
        /// Returns the CostumeData put on, or null when the call takes the same costume off.
        /// </summary>
        private CostumeData Equip(string i_Character, CostumeType i_Type, string i_Costume)
        {
            return m_Manager.Equip(i_Character, i_Type, m_Manager.GetCostume(i_Costume));
        }

        private List<string> Worn(string i_Character)
        {
            return m_Manager.GetCharacterCostumes(i_Character).ConvertAll(costume => costume.Data.m_CostumeName);
        }

        [Fact]
        public void Equip_PutsTheVisualOnTheBone_AndTheSameCostumeAgainTakesItOff()
        {
            // The visual is a clone placed under the character's Head bone.
            CostumeData data = Equip("ScoobyDoo", CostumeType.Head, "CowboyHat");

            Transform head = m_Scooby.transform.FindNode("Head");
            Transform visual = head.FindNode("CowboyHatVisual(Clone)");
            Assert.Equal("CowboyHat", data.m_CostumeName);
            Assert.Equal(0.5f, visual.localPosition.y);
            Assert.True(m_Manager.IsCostumeUsed("CowboyHat"));
            Assert.Equal(new[] { "CowboyHat" }, m_Manager.GetAllCostumesUsedNames());
            Assert.Equal(new[] { "CowboyHat" }, Worn("ScoobyDoo"));
            Assert.Same(data, m_Manager.GetCostumeDataByName("CowboyHat"));
            Assert.Same(m_Scooby, m_Manager.GetCharacterByName("ScoobyDoo"));
            Assert.Equal(5, m_Manager.GetAllCostumes().Count);

            // Equipping the same costume into the same slot takes it off, leaving the Head bone
            // with no children.
            Assert.Null(Equip("ScoobyDoo", CostumeType.Head, "CowboyHat"));
            Assert.False(m_Manager.IsCostumeUsed("CowboyHat"));
            Assert.Equal(0, head.childCount);
        }

        [Fact]
        public void Equip_IntoAnOccupiedSlot_TakesOffWhatWasThere()
        {
            // Scuba fills Shaggy's body slot, and the duck then replaces it, so the Scuba visual
            // is removed from Root.
            Equip("Shaggy", CostumeType.Body, "Scuba");
            Equip("Shaggy", CostumeType.Body, "InflatableDuck");

            Transform root = m_Manager.GetCharacterByName("Shaggy").transform.FindNode("Root");
            Assert.Equal(new[] { "InflatableDuck" }, Worn("Shaggy"));
            Assert.Null(root.FindNode("ScubaVisual(Clone)"));
            Assert.NotNull(root.FindNode("InflatableDuckVisual(Clone)"));
        }

        [Fact]
        public void Equip_AFullSet_TakesOffEveryPiece_AndAPieceTakesOffTheSet()
        {
            Equip("Shaggy", CostumeType.Head, "CowboyHat");
            Equip("Shaggy", CostumeType.Accessory, "ChefScarf");

            // A full set takes off the head and accessory pieces already worn.
            Equip("Shaggy", CostumeType.All, "RaptorSuit");
            Assert.Equal(new[] { "RaptorSuit" }, Worn("Shaggy"));

            // Putting on a single piece then takes off the whole set.
            Equip("Shaggy", CostumeType.Head, "CowboyHat");
            Assert.Equal(new[] { "CowboyHat" }, Worn("Shaggy"));
        }

        [Fact]
        public void Unequip_ACostumeWornByTwoCharacters_TakesItOffBoth()
        {
            Equip("ScoobyDoo", CostumeType.Head, "CowboyHat");
            Equip("Shaggy", CostumeType.Head, "CowboyHat");

            // Unequip by costume takes it off every character wearing it, so nothing is listed as
            // used and Scooby's Head bone is empty.
            m_Manager.Unequip(m_Manager.GetCostume("CowboyHat"));

            Assert.Empty(m_Manager.GetAllCostumesUsedNames());
            Assert.Equal(0, m_Scooby.transform.FindNode("Head").childCount);
        }

        [Fact]
        public void AddCharacter_MovesTheDuckFromScoobysBodyToHisAccessorySlot()
        {
            // The duck goes on Scooby's body slot.
            Equip("ScoobyDoo", CostumeType.Body, "InflatableDuck");

            // Adding another ScoobyDoo re-registers the character, after which Scuba in the body
            // slot sits beside the duck, which now counts as an accessory.
            SceneBuilder.NewCharacter("ScoobyDoo");
            Engine.Step(0.05f);
            Equip("ScoobyDoo", CostumeType.Body, "Scuba");

            Assert.Equal(new List<string> { "Scuba", "InflatableDuck" }, Worn("ScoobyDoo"));
        }

        [Fact]
        public void GetBonusValue_SumsTheWornBonuses_AndChangesNothingInADemo()
        {
            Equip("ScoobyDoo", CostumeType.Head, "CowboyHat");
            Equip("Shaggy", CostumeType.Accessory, "ChefScarf");
            Equip("ScoobyDoo", CostumeType.Body, "Scuba");

            // Additive sums the IncreaseTimer values over both characters, 2 + 4 = 6;
            // Multiplicative gives 4 for the same pieces.
            Assert.Equal(6f, m_Manager.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Additive));
            Assert.Equal(4f, m_Manager.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Multiplicative));
            Assert.Equal(1f, m_Manager.GetBonusValue(CostumeBonusType.MoreHints, CostumeManager.BonusOperation.Additive));
            Assert.Equal("MoreHints", m_Manager.GetBonusData(CostumeBonusType.MoreHints).m_BonusType);

            // In a demo each operation returns its neutral value, 0 for Additive and 1 for
            // Multiplicative, so worn costumes change nothing.
            ApplicationManager.Instance.m_Demo = true;
            Assert.Equal(0f, m_Manager.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Additive));
            Assert.Equal(1f, m_Manager.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Multiplicative));
        }

        [Fact]
        public void ResetData_TakesOffWhatIsWorn_SoNoBonusStays()
        {
            Equip("ScoobyDoo", CostumeType.Head, "CowboyHat");

            // ResetData takes every costume off, so no bonus remains and the visual is gone.
            m_Manager.ResetData();

            Assert.Empty(m_Manager.GetAllCostumesUsedNames());
            Assert.Equal(0f, m_Manager.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Additive));
            Assert.Equal(0, m_Scooby.transform.FindNode("Head").childCount);
        }

        [Fact]
        public void CanBuyCostume_ComparesThePriceWithTheCostumesCurrency_AndUnlockedCostumesAreListed()
        {
            // ChefScarf is priced in bonanza coins; with 99 coins it cannot be bought, while
            // CowboyHat, paid in snacks with 100 held, can.
            m_Manager.GetCostumeDataByName("ChefScarf").m_CostumeCurrency = CostumeData.CostumeCurrency.BonanzaCoins;
            ProgressionManager.Instance.ScoobySnacks = 100;
            ProgressionManager.Instance.BonanzaCoins = 99;

            Assert.True(m_Manager.CanBuyCostume(m_Manager.GetCostume("CowboyHat")));
            Assert.False(m_Manager.CanBuyCostume(m_Manager.GetCostume("ChefScarf")));

            // Nothing is unlocked at first; after Unlock only ChefScarf's data is listed.
            Assert.Empty(m_Manager.GetUnlockedCostumes());
            m_Manager.GetCostume("ChefScarf").Unlock();
            Assert.Equal(new[] { m_Manager.GetCostumeDataByName("ChefScarf") }, m_Manager.GetUnlockedCostumes());
        }

        [Fact]
        public void SaveAllData_ThenANewRun_ReadsBackOwnedAndWornCostumesWithTheirData()
        {
            m_Manager.GetCostume("CowboyHat").Unlock();
            Equip("ScoobyDoo", CostumeType.Head, "CowboyHat");
            // Saves after one costume is unlocked and worn.
            SaveGameManager.Instance.SaveAllData();

            // Engine.Clear drops the scene, and BuildCostumes rebuilds everything, as at the start
            // of a new run.
            Engine.Clear();
            BuildCostumes();

            // Ownership and the worn hat come back from the save; Scuba stays locked, and its data
            // is still found by name.
            Assert.True(m_Manager.GetCostume("CowboyHat").IsUnlocked());
            Assert.False(m_Manager.GetCostume("Scuba").IsUnlocked());
            Assert.Equal("Scuba", m_Manager.GetCostumeDataByName("Scuba").m_CostumeName);
            Assert.Equal(new[] { "CowboyHat" }, Worn("ScoobyDoo"));
            Assert.NotNull(m_Scooby.transform.FindNode("CowboyHatVisual(Clone)"));
        }

        [Fact]
        public void AddInIcon_PutsACopyOfTheVisualUnderTheParent_PlacedByItsIconInfo()
        {
            Transform icon = new GameObject("Icon").transform;

            // The copy is scaled by the costume's icon info; here its x scale reads 2.
            m_Manager.GetCostumeDataByName("CowboyHat").AddInIcon(icon);

            Assert.Equal(2f, icon.FindNode("CowboyHatVisual(Clone)").localScale.x);
        }
    }
}
