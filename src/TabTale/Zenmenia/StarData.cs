using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The stars toward the party: completing a scene's progress bar adds the scene to forceID and
    /// earns one star per scene, up to NeedStarCount, which opens the party entrance. The stars are
    /// spent when a dance starts (Clear). Kept for the running session.
    /// </summary>
    public class StarData
    {
        private static StarData _this;

        public static StarData Instance
        {
            get
            {
                if (_this == null)
                {
                    _this = new StarData();
                }
                return _this;
            }
        }

        /// <summary>
        /// Stars needed before the party entrance opens.
        /// </summary>
        public const int PartyStarCount = 3;

        /// <summary>
        /// Stars given or taken by setting CurStar, on top of the completed scenes.
        /// </summary>
        private int m_StarOffset = 0;

        public StarData()
        {
            forceID = new List<GameSceneID>();
        }

        /// <summary>
        /// Scenes whose progress bar was completed since the last dance; GameProcessBarManager adds
        /// the scene each time its bar fills. A scene completed twice still earns one star.
        /// </summary>
        public List<GameSceneID> forceID { get; private set; }

        public int NeedStarCount
        {
            get { return PartyStarCount; }
        }

        /// <summary>
        /// One star per completed scene, never below 0 or above NeedStarCount. Setting it makes the
        /// count that value now; scenes completed later still add to it.
        /// </summary>
        public int CurStar
        {
            get
            {
                int star = GetFinishedSceneCount() + m_StarOffset;
                if (star < 0)
                {
                    return 0;
                }
                if (star > NeedStarCount)
                {
                    return NeedStarCount;
                }
                return star;
            }
            set
            {
                m_StarOffset = value - GetFinishedSceneCount();
            }
        }

        /// <summary>
        /// The star count when the map was last left, so the map can tell a newly earned star.
        /// </summary>
        public int OldStar { get; set; }

        /// <summary>
        /// True once all the needed stars are collected.
        /// </summary>
        public bool PartyEnterEnable
        {
            get { return CurStar >= NeedStarCount; }
        }

        /// <summary>
        /// Spends every star: completed scenes, the star offset and the count last seen on the map.
        /// </summary>
        public void Clear()
        {
            forceID.Clear();
            m_StarOffset = 0;
            OldStar = 0;
        }

        private int GetFinishedSceneCount()
        {
            List<GameSceneID> scenes = new List<GameSceneID>();
            foreach (GameSceneID id in forceID)
            {
                if (!scenes.Contains(id))
                {
                    scenes.Add(id);
                }
            }
            return scenes.Count;
        }
    }
}
