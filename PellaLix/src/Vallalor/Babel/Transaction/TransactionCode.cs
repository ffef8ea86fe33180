/*
 * Pairs a Transactions value with a long Oid that stays -1 until assigned. TransactionId reads and
 * writes the same value as its underlying int.
 */
namespace Vallalor.Babel.Transaction
{
    public class TransactionCode
    {
        #region Constructors and Destructor
        public TransactionCode()
        {
        }

        public TransactionCode(Transactions transaction)
        {
            this.transaction = transaction;
        }
        #endregion

        #region Attributes
        private Transactions transaction;
        /// <summary>
        /// -1 marks an object whose Oid has not been set.
        /// </summary>
        private long oid = -1;
        #endregion

        #region Properties
        public long Oid
        {
            get
            {
                return oid;
            }

            set
            {
                oid = value;
            }
        }

        public virtual Transactions Transaction
        {
            get
            {
                return transaction;
            }

            set
            {
                transaction = value;
            }
        }

        public int TransactionId
        {
            get
            {
                return (int)transaction;
            }
            // Casting an int that matches no enum member still succeeds and stores that number as
            // the transaction.
            set
            {
                transaction = (Transactions)value;
            }
        }
        #endregion
    }
}
