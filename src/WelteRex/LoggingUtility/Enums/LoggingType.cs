/*
 * Logging levels, each carrying a Description attribute with its display label.
 */
using System.ComponentModel;

namespace WelteRex.LoggingUtility.Enums
{
    public enum LoggingType
    {
        /// <summary>
        /// Listed first, so an unset LoggingType defaults to Empty.
        /// </summary>
        [Description("EMPTY")] Empty,
        [Description("DEBUG")] Debug,
        [Description("ERROR")] Error,
        [Description("SOFT ERROR")] SoftError,
        [Description("HARD ERROR")] HardError
    }
}
