// Plain stand-in for the game's mystery progression system, whose own code is not part of these
// scripts and would outgrow all its callers: it holds the mysteries the host gives it, in order, as
// plain state, and answers what the scripts ask of them.
using System;
using System.Collections.Generic;
using DRAVATRO;

public class MysteryManager : Singleton<MysteryManager>
{
    public class MysteryInfo
    {
        public int m_GameCount;
    }

    /// <summary>
    /// The mysteries in their order; the host fills it.
    /// </summary>
    public List<Mystery> m_Mysteries = new List<Mystery>();

    public event Action<Mystery> OnMysteryUnlocked;

    public List<Mystery> OrderedMysteries
    {
        get { return m_Mysteries; }
    }

    public Mystery CurrentMystery { get; private set; }

    public void SelectMystery(string i_Name)
    {
        CurrentMystery = m_Mysteries.Find(mystery => mystery.LinkedAsset.m_Name == i_Name);
    }

    public void StopCurrentMystery()
    {
        CurrentMystery = null;
    }

    /// <summary>
    /// Unlocks each locked mystery that follows a solved one.
    /// </summary>
    public void CheckForMysteryUnlock()
    {
        for (int i = 1; i < m_Mysteries.Count; i++)
        {
            if (m_Mysteries[i].Locked && m_Mysteries[i - 1].Solved)
            {
                m_Mysteries[i].Locked = false;
                if (OnMysteryUnlocked != null)
                {
                    OnMysteryUnlocked(m_Mysteries[i]);
                }
            }
        }
    }

    public MysteryInfo GetMysteryInfo(Mystery i_Mystery)
    {
        return i_Mystery.Info;
    }

    /// <summary>
    /// The order of the mystery that the linking names, or -1.
    /// </summary>
    public int GetMysteryOrder(string i_MysteryLinking)
    {
        return m_Mysteries.FindIndex(mystery => mystery.LinkedAsset.m_Name == i_MysteryLinking);
    }
}

public class Mystery
{
    public class MysteryAsset
    {
        public string m_Name;
        public string m_Bundle;
        public WindowID.ID m_SelectorID;
    }

    public bool Locked { get; set; }
    public bool Solved { get; set; }
    public bool Downloaded { get; set; }
    public bool UpToDate { get; set; }
    public int EarnedStars { get; set; }
    public int TotalStars { get; set; }
    public int AmountOfFollowers { get; set; }
    public List<string> Locations { get; set; } = new List<string>();
    public int HighestLocationDone { get; set; } = -1;
    public MysteryAsset LinkedAsset { get; set; } = new MysteryAsset();
    public MinigameData CurrentMinigameData { get; set; }
    public MysteryManager.MysteryInfo Info { get; set; } = new MysteryManager.MysteryInfo();

    public int GetHighestLocationDone()
    {
        return HighestLocationDone;
    }

    public void Solve()
    {
        Solved = true;
    }
}
