/*
 * Collects error kinds as bit flags, but only those enabled in the config mask given at
 * construction. Example: config 6 enables Plant and StorageLocation. AddError(StockType) then
 * leaves ErrorCode at 0, while AddError(Plant) makes it 2 and NoError false.
 */
namespace Vallalor.Babel.BO
{
    public class InventoryError
    {
        public const byte CompanyCode       =   1;
        public const byte Plant             =   2;
        public const byte StorageLocation   =   4;
        public const byte StockType         =   8;
        public const byte ContainerState    =  16;
        public const byte Offline           =  32;
        public const byte BestBeforeDate    =  64;
        public const byte TestDate          = 128;

        private byte rc;
        private byte config;

        public InventoryError(byte config)
        {
            this.rc = 0;
            this.config = config;
        }

        public byte ErrorCode
        {
            get { return this.rc; }
        }

        public bool NoError
        {
            get { return this.rc == 0; }
        }

        /// <summary>
        /// Tests the configured mask, not the recorded code, so it tells whether a kind would be
        /// recorded.
        /// </summary>
        public bool IsError(byte rc)
        {
            return (this.config & rc) > 0;
        }

        public void AddError(byte rc)
        {
            if (IsError(rc))
                this.rc = (byte)(this.rc | rc);
        }
    }
}
