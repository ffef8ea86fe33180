namespace Vallalor.Babel
{
    /// <summary>
    /// Marks an exception that a business rule raises on purpose; the spinner service reports it
    /// without logging it as a failure.
    /// </summary>
    public interface IExpectedBusinessException
    {
    }
}
