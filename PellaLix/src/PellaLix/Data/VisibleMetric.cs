/*
 * Members are single distinct bits of an int, so they combine bitwise.
 */
namespace PellaLix.Data
{
    /// <summary>
    /// Value metric type
    /// </summary>
    public enum VisibleMetric
    {
        WorkingPressure = 0x01,
        WaterCapa = 0x02,
        Weight = 0x04,
        ActualTare = 0x08,
        TestPressure = 0x10,
        CompleteTare = 0x20,
    }
}
