// Stand-in for the publisher framework's analytics service: there is no analytics back end here, so events are written to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public interface IAnalyticsService
{
    void LogEvent(string eventName, IDictionary<string, string> eventParams);
}

/// <summary>Analytics that writes each event, with its parameters, to the log.</summary>
public class AnalyticsService : IAnalyticsService
{
    public void LogEvent(string eventName, IDictionary<string, string> eventParams)
    {
        StringBuilder line = new StringBuilder("[Analytics] ").Append(eventName);
        if (eventParams != null && eventParams.Count > 0)
        {
            line.Append(" {");
            bool first = true;
            foreach (KeyValuePair<string, string> param in eventParams)
            {
                line.Append(first ? " " : ", ").Append(param.Key).Append('=').Append(param.Value);
                first = false;
            }
            line.Append(" }");
        }
        Debug.Log(line.ToString());
    }
}
