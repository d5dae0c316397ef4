/*
 * Cutscene contracts: a reader that yields a list of cutscene data, and the enum naming each kind
 * of cutscene step.
 */
using System.Collections.Generic;

namespace CutsceneSystem
{
    public interface CutsceneDataReader
    {
        List<CutsceneData> LoadData();
    }

    public enum CutsceneEventType
    {
        /// <summary>
        /// Empty is 0, the default, and later members count up in order, so inserting one mid-list
        /// renumbers every member after it.
        /// </summary>
        Empty,
        ShowCharacter,
        HideCharacter,
        Wait,
        NextButton,
        PlayAnimation,
        ShowBubble,
        HideBubble,
        AddEmojis,
        MoveCharacter,
        ChangeBackground,
        ShowText,
        PlaySound,
        ShowVideo,
        HideText,
        ShowItem,
        MoveItem,
        HideItem,
        Swipe,
        PlayItemAnimation,
        StartSMSConversation,
        AddSMS,
        AddSMSEmojis,
        StopSMSConversation,
        Pause,
        PlayVO,
        PlayFX,
        StopFX,
        SwapMaterials
    }
}
