/*
 * Each member is one distinct bit of a byte, combinable bitwise.
 */
namespace PellaLix.Data
{
    public enum VisibleExtraData : byte
    {
        ManufaturerDate = 0x01,
        TestDate = 0x02,
        CertifNumber = 0x04,
        ManufacturerBatch = 0x08,
        OriginCode = 0x10,
        ValveSerNumber = 0x20,
        PorousMass = 0x40,
        /// <summary>
        /// Uses the top bit.
        /// </summary>
        TestInterval = 0x80,
    }
}
