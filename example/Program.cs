/*
 * Runs one scripted session of the game: builds the scene, the bonanza event, the windows, three
 * mysteries, the generic bundle, two costumes and the characters, then steps frames and prints the
 * van panel's texts, the costume bonus once a hat is worn, the mystery selector's labels before
 * and after tapping Next, and the windows open after Play. NewScene has to come first, as it
 * clears the engine and sets the persistent folder that later steps write under, and Engine.Clear
 * with DeleteFolders at the end undoes it.
 */
using System;
using System.Collections.Generic;
using CostumeSystem;
using DRAVATRO;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does the engine's part for one short run of the game: builds the first scene's objects,
    /// steps frames, taps, and prints what the game shows.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SceneBuilder.NewScene();
            DateTime now = DateTime.Now;
            // The event runs from two days ago to five days ahead and its announcement from
            // yesterday to tomorrow, so the current time lies inside both.
            SceneBuilder.NewBonanza(now.AddDays(-2), now.AddDays(5), SceneBuilder.Announcement(now.AddDays(-1), now.AddDays(1), "Bonanza week: every costume coin counts double!"));
            SceneBuilder.NewWindowManager();
            SceneBuilder.NewMysteries();
            AssetbundleManager bundles = SceneBuilder.LoadBundles(SceneBuilder.NewBundleServer(), "generic");
            CostumeManager costumes = SceneBuilder.NewCostumeManager(
                SceneBuilder.NewCostume<CostumeData>("CowboyHat", CostumeType.Head, CostumeBonusType.IncreaseTimer, 2),
                SceneBuilder.NewCostume<CostumeData>("ChefScarf", CostumeType.Accessory, CostumeBonusType.None, 0));
            foreach (string character in SceneBuilder.CHARACTERS)
            {
                SceneBuilder.NewCharacter(character);
            }
            MysteryVanCostumeBonanzaHandler van = SceneBuilder.NewVanPanel();
            // Ten frames of 0.05 s; the characters' Start runs here and registers them with the
            // CostumeManager, which the Equip call below relies on.
            SceneBuilder.Run(0.5f);
            Console.WriteLine("Bonanza text: " + SceneBuilder.Find<TextMeshProUGUI>(van, "BonanzaEventText").text);
            Console.WriteLine("Bonanza timer: " + SceneBuilder.Find<TextMeshProUGUI>(van, "BonanzaTimerText").text);

            costumes.Equip("ScoobyDoo", CostumeType.Head, costumes.GetCostume("CowboyHat"));
            Console.WriteLine("ScoobyDoo wears: " + string.Join(", ", costumes.GetAllCostumesUsedNames()));
            Console.WriteLine("IncreaseTimer bonus: additive " + costumes.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Additive)
                + ", multiplicative " + costumes.GetBonusValue(CostumeBonusType.IncreaseTimer, CostumeManager.BonusOperation.Multiplicative));

            WindowManager.Instance.AddWindow(WindowID.ID.MysterySelectorWindow);
            MysterySelectorWindow selector = (MysterySelectorWindow)WindowManager.Instance.GetWindow(WindowID.ID.MysterySelectorWindow);
            // 160 frames pass before the selector's labels are read.
            SceneBuilder.Run(8f);
            PrintSelector("Selector opened", selector);
            SceneBuilder.Tap(selector, "NextButton");
            SceneBuilder.Run(0.5f);
            PrintSelector("After Next", selector);
            SceneBuilder.Tap(selector, "PlayButton");
            SceneBuilder.Run(0.5f);
            Console.WriteLine("Windows open after Play: " + string.Join(", ", WindowManager.Instance.ActiveWindows));
            Console.WriteLine("Bundles loaded: " + string.Join(", ", new List<string>(bundles.Bundles.Keys)));

            Engine.Clear();
            SceneBuilder.DeleteFolders();
        }

        /// <summary>
        /// Labels are looked up by node name, which Part gave as the field name without its m_
        /// prefix.
        /// </summary>
        private static void PrintSelector(string i_When, MysterySelectorWindow i_Selector)
        {
            Console.WriteLine(i_When + ": title \"" + SceneBuilder.Find<TextMeshProUGUI>(i_Selector, "MysteryTitleLabel").text
                + "\", stars " + SceneBuilder.Find<TextMeshProUGUI>(i_Selector, "StarsLabel").text);
        }
    }
}
