// Stand-in for Unity's Debug (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The log: every message goes to Console.Out (warnings and errors marked) and to
    /// Application.logMessageReceived, as Unity's player log and log callback.
    /// </summary>
    public class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, string.Empty);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, string.Empty);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, string.Empty);
        }

        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, ScriptFrames(exception.StackTrace));
        }

        // The script's own frames: the reflection calls through which the stand-in sends messages are left out.
        private static string ScriptFrames(string stackTrace)
        {
            if (string.IsNullOrEmpty(stackTrace))
            {
                return string.Empty;
            }
            List<string> lines = new List<string>();
            foreach (string line in stackTrace.Split('\n'))
            {
                string trimmed = line.TrimStart();
                if (trimmed.StartsWith("at System.Reflection.", StringComparison.Ordinal)
                    || trimmed.StartsWith("at InvokeStub_", StringComparison.Ordinal)
                    || trimmed.StartsWith("at UnityEngine.LifecycleMessages.", StringComparison.Ordinal))
                {
                    continue;
                }
                lines.Add(line.TrimEnd('\r'));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>A line drawn in the editor's scene view only; nothing is drawn here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix;
            switch (type)
            {
                case LogType.Warning:
                    prefix = "Warning: ";
                    break;
                case LogType.Error:
                    prefix = "Error: ";
                    break;
                case LogType.Exception:
                    prefix = "Exception: ";
                    break;
                default:
                    prefix = string.Empty;
                    break;
            }
            Console.Out.WriteLine(prefix + text);
            if (type == LogType.Exception && stackTrace.Length > 0)
            {
                Console.Out.WriteLine(stackTrace);
            }
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }
}
