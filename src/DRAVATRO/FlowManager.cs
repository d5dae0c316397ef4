namespace DRAVATRO
{
    /// <summary>
    /// The game's flow of time: 1 while the game runs.
    /// </summary>
    public class FlowManager : Singleton<FlowManager>
    {
        private float m_FlowTime = 1f;

        public float FlowTime
        {
            get { return m_FlowTime; }
        }
    }
}
