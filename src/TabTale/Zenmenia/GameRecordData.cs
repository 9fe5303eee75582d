using System.Collections.Generic;
using LitJson;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The saved records of GameRecordStateModel: a key/value store of counters and flags (values kept
    /// as invariant-culture text), the finished guides, the play time, the installed version and the
    /// achievement progress lists.
    /// </summary>
    public class GameRecordData : IStateData
    {
        /// <summary>
        /// Record values by key; ints and bools are stored as their invariant text ("12", "True").
        /// </summary>
        public Dictionary<string, string> m_Records = new Dictionary<string, string>();

        /// <summary>
        /// Keys of the guides already finished; a guide not listed here is still to be shown.
        /// </summary>
        public List<string> m_FinishedGuides = new List<string>();

        /// <summary>
        /// Minutes of play, counted by CCBehavior.
        /// </summary>
        public int m_DurationTime = 0;

        /// <summary>
        /// Version of the app that last wrote the records; empty before the first launch.
        /// </summary>
        public string m_AppVersion = string.Empty;

        public List<string> m_DressupAchievements = new List<string>();
        public List<string> m_MakeupAchievements = new List<string>();
        public List<string> m_NailAchievements = new List<string>();
        public List<int> m_DanceMovesAchievements = new List<int>();

        public GameRecordData()
        {
        }

        #region IStateData implementation

        public string GetStateName()
        {
            // Storage key for this state; changing it orphans existing saves.
            return "data_record";
        }

        public string ToLogString()
        {
            return "data_record: " + JsonMapper.ToJson(this);
        }

        public IStateData Clone()
        {
            // Every collection is copied, so the clone and the original can change independently.
            return new GameRecordData
            {
                m_Records = new Dictionary<string, string>(m_Records),
                m_FinishedGuides = new List<string>(m_FinishedGuides),
                m_DurationTime = m_DurationTime,
                m_AppVersion = m_AppVersion,
                m_DressupAchievements = new List<string>(m_DressupAchievements),
                m_MakeupAchievements = new List<string>(m_MakeupAchievements),
                m_NailAchievements = new List<string>(m_NailAchievements),
                m_DanceMovesAchievements = new List<int>(m_DanceMovesAchievements)
            };
        }
        #endregion
    }
}
