// Replacement for the publisher framework's GeneralParameterConfigModel (the framework's configuration database is not available here).
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// The general parameters of the configuration, by key. Rows ({"key": ..., "value": ...}) come
/// from whoever loads the configuration (the host or a test) through AddRow.
/// </summary>
public class GeneralParameterConfigModel
{
    private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

    public void AddRow(string json)
    {
        JsonData row = ConfigRows.ParseObject(json, "GeneralParameterConfigModel");
        if (row == null)
        {
            return;
        }
        string key = ConfigRows.GetString(row, "key");
        if (!string.IsNullOrEmpty(key))
        {
            m_Values[key] = ConfigRows.GetString(row, "value");
        }
    }

    /// <summary>The parameter as a whole number; defaultValue when it is missing or not a number.</summary>
    public int GetInt(string key, int defaultValue)
    {
        string text;
        int value;
        if (key != null && m_Values.TryGetValue(key, out text) &&
            int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }
}
