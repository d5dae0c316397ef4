using DRAVATRO.Audio;
using RenneVan;

namespace DRAVATRO
{
    /// <summary>
    /// Plays the characters' voice lines through AudioManager, one at a time.
    /// </summary>
    public class VOManager : Singleton<VOManager>
    {
        public enum PlayMode
        {
            /// <summary>
            /// Skipped while another voice line plays.
            /// </summary>
            Ignorable
        }

        private AudioID_Global m_CurrentLine = AudioID_Global.AudioID_None;

        public void Play(AudioID_Global i_ID, PlayMode i_Mode)
        {
            if (i_Mode == PlayMode.Ignorable && AudioManager.Instance.IsPlaying(m_CurrentLine))
            {
                return;
            }
            m_CurrentLine = i_ID;
            AudioManager.Instance.Play(i_ID);
        }
    }
}
