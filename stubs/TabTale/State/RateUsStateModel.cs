// Replacement for the publisher framework's RateUsStateModel (the framework is not available here).
using System;
using System.Globalization;
using TabTale;

/// <summary>
/// The rate-us service's state, kept in the local store; every assignment is saved at once.
/// </summary>
public class RateUsStateModel : StateModel<RateUsStateData>
{
    public int SatisfactionPoints
    {
        get { return _data.m_SatisfactionPoints; }
        set
        {
            _data.m_SatisfactionPoints = value;
            Save();
        }
    }

    public bool NeverShow
    {
        get { return _data.m_NeverShow; }
        set
        {
            _data.m_NeverShow = value;
            Save();
        }
    }

    public string LastUpdateVersion
    {
        get { return _data.m_LastUpdateVersion ?? string.Empty; }
        set
        {
            _data.m_LastUpdateVersion = value;
            Save();
        }
    }

    /// <summary>
    /// When the prompt was last shown; DateTime.MinValue when it never was. The framework's own
    /// rate-us dialog is not part of this build: the game records it when it opens its own.
    /// </summary>
    public DateTime LastDisplayed
    {
        get
        {
            DateTime value;
            if (!string.IsNullOrEmpty(_data.m_LastDisplayed) &&
                DateTime.TryParse(_data.m_LastDisplayed, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value))
            {
                return value;
            }
            return DateTime.MinValue;
        }
        set
        {
            _data.m_LastDisplayed = value.ToString("o", CultureInfo.InvariantCulture);
            Save();
        }
    }
}
