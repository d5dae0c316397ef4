/*
 * Plays a chosen global sound when the sibling BaseWindow enters its intro or outro: Awake
 * subscribes a handler to each window event whose sound is not AudioID_None, and each handler asks
 * the AudioManager singleton to play it.
 */
using System;
using UnityEngine;

namespace DRAVATRO
{
    [RequireComponent(typeof(BaseWindow))]
    [AddComponentMenu("BaseWindow/AudioPlayer")]
    public sealed class BaseWindowAudioPlayer : MonoBehaviour
    {
        [DRAVATRO.Attribute.SortedEnum(true)]
        public RenneVan.AudioID_Global m_AudioIn;

        [DRAVATRO.Attribute.SortedEnum(true)]
        public RenneVan.AudioID_Global m_AudioOut;

        void Awake()
        {
            var win = GetComponent<BaseWindow>();

            // Checked only in Awake; later changes to either field do not add or drop a
            // subscription.
            if (m_AudioIn != RenneVan.AudioID_Global.AudioID_None)
            {
                win.OnIntroEnter += OnIntroEnter;
            }

            if (m_AudioOut != RenneVan.AudioID_Global.AudioID_None)
            {
                win.OnOutroEnter += OnOutroEnter;
            }
        }

        void OnIntroEnter()
        {
            Singleton<DRAVATRO.Audio.AudioManager>.Instance.Play(m_AudioIn, null);
        }

        void OnOutroEnter()
        {
            Singleton<DRAVATRO.Audio.AudioManager>.Instance.Play(m_AudioOut, null);
        }
    }
}
