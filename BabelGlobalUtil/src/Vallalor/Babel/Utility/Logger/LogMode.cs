namespace Vallalor.Babel.Utility.Logger;

/// <summary>
/// Contains a list of Log Modes
/// </summary>
public enum LogMode
{
    /// <summary>
    /// This mode is reserved for diagnostic purposes only.
    /// </summary>
    Persistence,

    /// <summary>
    /// This mode is reserved for diagnostic purposes only.  
    /// </summary>
    Debug,

    /// <summary>
    /// Written for informational messages.  
    /// </summary>
    Info,

    /// <summary>
    /// Written to when a system warning occurs.  
    /// </summary>
    Warn,

    /// <summary>
    /// Written to when an error occurs.
    /// </summary>
    Error
}
