namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Optional startup hook the host app implements.
    /// </summary>
    public interface ICustomViewComponentStartup
    {
        /// <summary>
        /// Run is synchronous, so any async startup work has to be handled inside the
        /// implementation.
        /// </summary>
        void Run();
    }
}
