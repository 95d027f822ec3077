/*
 * Builds one text line per call and writes it to standard error. Every public overload only picks
 * a level, method name, message, phase and extra values and passes them to the private Write,
 * which formats the line with the type and logical unit given to the constructor. Info, Warn and
 * Error overloads write on every call; Debug overloads first read DefaultLoggerDebugMode, a config
 * lookup made anew on each call. A static lock keeps lines from concurrent callers whole.
 */
using System;
using System.Linq;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Logging.Entites;

namespace WeR.Infrastructure.Logging
{
    /// <summary>
    /// Writes one line per call to standard error: time, level, logical unit, method, message, exception.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Static, so one lock orders the writes of every Logger instance, not just this one.
        /// </summary>
        private static readonly object WriteLock = new object();
        /// <summary>
        /// May be null; Write then starts the method part with an empty type name.
        /// </summary>
        private readonly Type _type;
        private readonly WeRLogicalUnit _logicalUnit;

        public Logger(Type type, WeRLogicalUnit logicalUnit)
        {
            _type = type;
            _logicalUnit = logicalUnit;
        }

        /// <summary>
        /// True when the setting LoggerDebugMode is true; debug lines are written only then.
        /// </summary>
        public bool DefaultLoggerDebugMode => Config.GetSettingByKey("LoggerDebugMode", false);

        #region Info
        public void Info(string message) => Write("INFO", null, message);
        /// <summary>
        /// Joins text and message with a space and keeps the phase, so Info("Saving", true,
        /// MethodPhase.Start, null, "Save", "id 5") logs "TypeName.Save [Start] Saving id 5".
        /// </summary>
        public void Info(string text, bool writeToLog, MethodPhase logPhase = MethodPhase.None, object context = null, string methodName = null, string message = null)
            => Write("INFO", methodName, Join(text, message), null, logPhase);
        public void Info(string methodName, string text, bool writeToLog, MethodPhase logPhase = MethodPhase.None, string message = null)
            => Write("INFO", methodName, Join(text, message), null, logPhase);
        /// <summary>
        /// correlationId and context always reach Write as two parameters, even when null, so
        /// Info("Save", "done") binds here and its line ends with " (null, null)".
        /// </summary>
        public void Info(string methodName, string message, Guid? correlationId = null, object context = null)
            => Write("INFO", methodName, message, null, MethodPhase.None, correlationId, context);
        public void Info(string methodName, object message, params object[] parameters)
            => Write("INFO", methodName, message?.ToString(), null, MethodPhase.None, parameters);
        /// <summary>
        /// panelId and alertMessLine are always printed as the parameter list, e.g. " (7, null)"
        /// when alertMessLine is null.
        /// </summary>
        public void Info(string methodName, string message, int panelId, string alertMessLine)
            => Write("INFO", methodName, message, null, MethodPhase.None, panelId, alertMessLine);
        /// <summary>
        /// Three strings pick this overload over the params one above; message and extraDescription
        /// are joined, so ("Save", "done", "id 5") logs "done id 5".
        /// </summary>
        public void Info(string methodName, string message, string extraDescription)
            => Write("INFO", methodName, Join(message, extraDescription));
        public void InfoS(string message, string methodName = null) => Write("INFO", methodName, message);
        /// <summary>
        /// Uses "DB" as the method name, so the line shows TypeName.DB followed by the command
        /// text.
        /// </summary>
        public void InfoDB(string commandText) => Write("INFO", "DB", commandText);
        /// <summary>
        /// Phase Start and the fixed message "entrance": ("Save", 5) logs "TypeName.Save [Start]
        /// entrance (5)"; the exit form below uses End and "exit".
        /// </summary>
        public void InfoMethodEntrance(string methodName, params object[] parameters) => Write("INFO", methodName, "entrance", null, MethodPhase.Start, parameters);
        public void InfoMethodExit(string methodName, params object[] parameters) => Write("INFO", methodName, "exit", null, MethodPhase.End, parameters);
        #endregion

        #region Debug
        /// <summary>
        /// Each Debug overload reads the setting first, so when debug mode is off no line is
        /// formatted.
        /// </summary>
        public void Debug(string message)
        {
            if (DefaultLoggerDebugMode) Write("DEBUG", null, message);
        }
        public void Debug(string methodName, object message, params object[] parameters)
        {
            if (DefaultLoggerDebugMode) Write("DEBUG", methodName, message?.ToString(), null, MethodPhase.None, parameters);
        }
        public void DebugMethodEntrance(string methodName, params object[] parameters)
        {
            if (DefaultLoggerDebugMode) Write("DEBUG", methodName, "entrance", null, MethodPhase.Start, parameters);
        }
        public void DebugMethodExit(string methodName, params object[] parameters)
        {
            if (DefaultLoggerDebugMode) Write("DEBUG", methodName, "exit", null, MethodPhase.End, parameters);
        }
        #endregion

        #region Warn
        public void Warn(string message) => Write("WARN", null, message);
        public void Warn(string message, bool writeToLog, string methodName = null) => Write("WARN", methodName, message);
        public void Warn(string methodName, object message, params object[] parameters)
            => Write("WARN", methodName, message?.ToString(), null, MethodPhase.None, parameters);
        #endregion

        #region Error
        public void Error(string message) => Write("ERROR", null, message);
        /// <summary>
        /// The message is null, so the line holds an empty message followed by the exception's
        /// text.
        /// </summary>
        public void Error(Exception exception) => Write("ERROR", null, null, exception);
        public void Error(string message, Exception exception) => Write("ERROR", null, message, exception);
        public void Error(Exception exception, string methodName, Guid correlationId, object context)
            => Write("ERROR", methodName, null, exception, MethodPhase.None, correlationId, context);
        /// <summary>
        /// Error(ex) alone binds to the single-argument overload above; this one is reached when a
        /// method name or parameters follow the exception.
        /// </summary>
        public void Error(Exception exception, string methodName = null, params object[] parameters)
            => Write("ERROR", methodName, null, exception, MethodPhase.None, parameters);
        public void ErrorWithoutException(string methodName, object message, params object[] parameters)
            => Write("ERROR", methodName, message?.ToString(), null, MethodPhase.None, parameters);
        #endregion

        /// <summary>
        /// Appends second after a space only when it has text: Join("saved", null) is "saved" and
        /// Join("saved", "id 5") is "saved id 5".
        /// </summary>
        private static string Join(string first, string second) =>
            string.IsNullOrEmpty(second) ? first : first + " " + second;

        private void Write(string level, string methodName, string message, Exception exception = null,
            MethodPhase phase = MethodPhase.None, params object[] parameters)
        {
            // The type's short name plus ".methodName" when one is given, e.g. "String.Trim"; with
            // no type and no method name it is empty.
            var method = (_type?.Name ?? "") + (string.IsNullOrEmpty(methodName) ? "" : "." + methodName);
            // None, the default, adds nothing; any other phase adds its enum name in brackets, as
            // in "String.Trim [Start]".
            if (phase != MethodPhase.None)
                method += " [" + phase + "]";
            // A null or empty array adds nothing; otherwise the values are joined with ", " inside
            // parentheses and nulls are written as "null", so (5, null) gives " (5, null)".
            var args = parameters == null || parameters.Length == 0
                ? ""
                : " (" + string.Join(", ", parameters.Select(p => p?.ToString() ?? "null")) + ")";
            // UTC time to the millisecond, then the level, the logical unit's name and the parts
            // above; an exception is appended through its ToString, which includes its message and
            // stack trace.
            var line = $"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff} {level} {_logicalUnit} {method} {message}{args}"
                       + (exception == null ? "" : " " + exception);
            // Serializes the write so that lines from concurrent threads do not interleave.
            lock (WriteLock)
            {
                Console.Error.WriteLine(line);
            }
        }
    }
}
