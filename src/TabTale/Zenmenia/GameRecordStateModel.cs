using System;
using System.Collections.Generic;
using System.Globalization;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The game's saved records over GameRecordData: counters and flags by key, guide flags, play time,
    /// the installed version and the achievement lists. Every change is saved at once, except
    /// additions to an achievement list, which are saved when the list is assigned back.
    /// </summary>
    public class GameRecordStateModel : StateModel<GameRecordData>
    {
        [Inject]
        public IAppInfo appInfo { get; set; }

        private bool m_VersionChecked = false;
        private bool m_AppIsNewInstalled = false;

        #region Key / value records

        /// <summary>
        /// Stores the value under the key, replacing any earlier value, and saves.
        /// </summary>
        public void SetData<T>(string key, T value)
        {
            _data.m_Records[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }

        public bool HasKey(string key)
        {
            return _data.m_Records.ContainsKey(key);
        }

        /// <summary>
        /// A missing key or a value that is not a number reads as 0.
        /// </summary>
        public int GetInt(string key)
        {
            string value;
            int result;
            if (_data.m_Records.TryGetValue(key, out value) &&
                int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// A missing key reads as false; a number reads as true when it is not 0.
        /// </summary>
        public bool GetBool(string key)
        {
            string value;
            if (!_data.m_Records.TryGetValue(key, out value))
            {
                return false;
            }
            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number != 0;
            }
            return false;
        }

        /// <summary>
        /// A missing key reads as an empty string.
        /// </summary>
        public string GetString(string key)
        {
            string value;
            if (_data.m_Records.TryGetValue(key, out value) && value != null)
            {
                return value;
            }
            return string.Empty;
        }
        #endregion

        #region Guides

        /// <summary>
        /// True while the guide has not been finished, so a new player sees every guide once.
        /// </summary>
        public bool GetGuideEnable(string guideKey)
        {
            return !_data.m_FinishedGuides.Contains(guideKey);
        }

        /// <summary>
        /// Marks the guide finished for good; finishing it again changes and saves nothing.
        /// </summary>
        public void SetGuideFinished(string guideKey)
        {
            if (_data.m_FinishedGuides.Contains(guideKey))
            {
                return;
            }
            _data.m_FinishedGuides.Add(guideKey);
            Save();
        }
        #endregion

        /// <summary>
        /// Minutes of play over all sessions; every assignment is saved.
        /// </summary>
        public int DurationTime
        {
            get { return _data.m_DurationTime; }
            set
            {
                _data.m_DurationTime = value;
                Save();
            }
        }

        #region App version

        /// <summary>
        /// True when the records held no app version when this launch first asked, that is on the
        /// first launch after installing.
        /// </summary>
        public bool AppIsNewInstalled
        {
            get
            {
                CheckAppVersion();
                return m_AppIsNewInstalled;
            }
        }

        /// <summary>
        /// The version of the running app, as recorded.
        /// </summary>
        public string AppVersion
        {
            get
            {
                CheckAppVersion();
                return _data.m_AppVersion;
            }
        }

        /// <summary>
        /// Runs once per launch: decides whether the install is new, then records the running
        /// version so the next launch sees an existing install.
        /// </summary>
        private void CheckAppVersion()
        {
            if (m_VersionChecked)
            {
                return;
            }
            m_VersionChecked = true;
            m_AppIsNewInstalled = string.IsNullOrEmpty(_data.m_AppVersion);
            string curVersion = appInfo != null ? appInfo.BundleVersion : string.Empty;
            if (!string.IsNullOrEmpty(curVersion) && curVersion != _data.m_AppVersion)
            {
                _data.m_AppVersion = curVersion;
                Save();
            }
        }
        #endregion

        #region Achievements

        /// <summary>
        /// Dress items worn, by id. The getter returns the stored list itself; assign it back to
        /// save a change.
        /// </summary>
        public List<string> dressupAchievementsList
        {
            get { return _data.m_DressupAchievements; }
            set
            {
                _data.m_DressupAchievements = value ?? new List<string>();
                Save();
            }
        }

        /// <summary>
        /// Makeup items used, by id; assign the list back to save a change.
        /// </summary>
        public List<string> makeupAchievementsList
        {
            get { return _data.m_MakeupAchievements; }
            set
            {
                _data.m_MakeupAchievements = value ?? new List<string>();
                Save();
            }
        }

        /// <summary>
        /// Nail items used, by id; assign the list back to save a change.
        /// </summary>
        public List<string> nailAchievementsList
        {
            get { return _data.m_NailAchievements; }
            set
            {
                _data.m_NailAchievements = value ?? new List<string>();
                Save();
            }
        }

        /// <summary>
        /// Dance moves used, by index; assign the list back to save a change.
        /// </summary>
        public List<int> danceMovesAchievementsList
        {
            get { return _data.m_DanceMovesAchievements; }
            set
            {
                _data.m_DanceMovesAchievements = value ?? new List<int>();
                Save();
            }
        }
        #endregion
    }
}
