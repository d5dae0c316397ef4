// Plain stand-in for the game's cutscene player, whose own code is not part of these scripts and
// would outgrow all its callers: a cutscene plays nothing and ends on a later frame, which raises
// OnCutsceneComplete (never inside the call that starts it).
using System;
using System.Collections;
using DRAVATRO;

namespace CutsceneSystem
{
    /// <summary>
    /// The data of one cutscene, as a CutsceneDataReader gives it.
    /// </summary>
    public class CutsceneData
    {
    }

    public class CutsceneManager : Singleton<CutsceneManager>
    {
        public Action OnCutsceneComplete;

        public void StartCutsceneByName(string i_Name, bool i_Skippable)
        {
            StartCoroutine(PlayCutscene());
        }

        private IEnumerator PlayCutscene()
        {
            yield return null;
            if (OnCutsceneComplete != null)
            {
                OnCutsceneComplete();
            }
        }
    }
}
