/*
 * Exposes a process-order record read-only, for booking and for picking from a multiple-choice
 * list, where the process order number is both display texts. It derives the inspection-plan key
 * and the quantity still open for booking. Over-delivery is checked against that open quantity
 * unless the record carries an over-delivery flag.
 */
using System;

using Vallalor.Babel.Persistence;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO
{
    public class ProcessOrder : IMultipleChoiceItem
    {
        SapWas.ZMCT_S_PROCESS_ORDER po;

        public ProcessOrder(SapWas.ZMCT_S_PROCESS_ORDER po)
        {
            this.po = po;
        }

        public String FillStation
        {
            get
            {
                return po.FILLSTATION;
            }
        }
        public virtual String StorageLocation
        {
            get
            {
                return po.LGORT;
            }
        }
       
        public String OrderNumber
        {
            get
            {
                return po.ORDER_NUMBER;
            }
        }
        
        public String OrderPosition
        {
            get
            {
                return po.ORDER_POSITION;
            }
        }

        public virtual String ProcessOrderNumber
        {
            get
            {
                return po.PROCESS_ORDER;
            }
        }
        public String StockType
        {
            get
            {
                return po.STOCKTYPE;
            }
        }
        public String Auart
        {
            get
            {
                return po.AUART;
            }
        }

        public String Werks
        {
            get
            {
                return po.WERKS;
            }
        }
        public virtual String MaterialNumber
        {
            get
            {
                return po.MATNR;
            }
        }
        public String EmptyMaterial
        {
            get
            {
                return po.MATNR_EMPTY;
            }
        }
        public String EmptyStorageLocation
        {
            get
            {
                return po.LGORT_EMPTY;
            }
        }
        public String EmptyMaterialWerks
        {
            get
            {
                return po.WERKS_EMPTY;
            }
        }
        public virtual String Liquid2Gas
        {
            get
            {
                return po.LIQUID2GAS;
            }
        }

        public String Meins
        {
            get
            {
                return po.MEINS;
            }
        }
        public virtual String Amein
        {
            get
            {
                return po.AMEIN;
            }
        }
        
        public String MatnrConsumed
        {
            get
            {
                return po.MATNR_CONSUMED;
            }
        }
        
        public Decimal QuantConsumedBme
        {
            get
            {
                return po.QUANT_CONSUMED_BME;
            }
        }

        public Decimal QuantConsumedEme
        {
            get
            {
                return po.QUANT_CONSUMED_EME;
            }
        }

        public String StorageLocationConsumed
        {
            get
            {
                return po.LGORT_CONSUMED;
            }
        }
        /// <summary>
        /// Joins the plan number and the plan alternative with "#". Example: PLNNR "50000123" and
        /// PLNAL "01" give "50000123#01".
        /// </summary>
        public String InspectionPlan
        {
            get
            {
                return po.PLNNR + "#" + po.PLNAL;
            }
        }
        public virtual Decimal OrderQuantity
        {
            get
            {
                return po.PSMNG;
            }
        }

        /// <summary>
        /// Target quantity minus the quantity already delivered. Example: GAMNG 100 and IGMNG 40
        /// leave 60. The result goes negative once IGMNG exceeds GAMNG.
        /// </summary>
        public virtual Decimal AllowedBookingQuantity
        {
            get
            {
                return po.GAMNG - po.IGMNG;
            }
        }
        
        /// <summary>
        /// Single-line and line-separated texts are the same value, the process order number.
        /// </summary>
        public String MultipleChoiceText
        {
            get { return ProcessOrderNumber; }
        }

        public String MultipleChoiceTextLineSeparated
        {
            get { return ProcessOrderNumber; }
        }

        /// <summary>
        /// Any non-empty UEBTK lets every quantity pass. Without it, with 60 still open, 60 passes
        /// and 60.5 fails. UEBTK must be non-null, because Equals is called on it.
        /// </summary>
        public virtual bool CheckOverDelivery(Decimal quantity)
        {
            return (!po.UEBTK.Equals(String.Empty)) || (quantity <= AllowedBookingQuantity);
        }
    }
}
