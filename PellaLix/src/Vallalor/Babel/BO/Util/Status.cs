/*
 * Encodes full, empty or both as a bit mask and compares it against status codes given as strings.
 * Constructors derive the mask from a raw int, a status code, a container, a product, or an item
 * whose product is looked up through sessionService. Container types 03, 04 and 05 set both bits.
 * Equals(string) succeeds when the mask contains the bit for the given code.
 */
using System;

namespace Vallalor.Babel.BO.Util
{
    public class Status : ABoUtil, IEquatable<string>
    {
        /// <summary>
        /// Bit mask of Empty and Full; 3 means both.
        /// </summary>
        private int status;

        public const int Empty = 1; // xxxxx001 (Bit 2^0)
        public const int Full = 2;  // xxxxx010 (Bit 2^1)

        public bool IsFull
        {
            get { return (status & Full) == Full; }
        }

        public bool IsEmpty
        {
            get { return (status & Empty) == Empty; }
        }

        public Status(int status)
        {
            this.status = status;
        }

        public Status(string status)
        {
            // Only "02" maps to Full; any other code, e.g. "01", maps to Empty, and null throws.
            this.status = status.Equals("02") ? Full : Empty;
        }

        public Status(IContainer container)
        {
            if (container.ContainerType.Equals("03") ||
                container.ContainerType.Equals("04") ||
                container.ContainerType.Equals("05"))
            {
                status = Empty | Full; // Set to 3 if any specific conditions are met
            }
            else
            {
                status = container.IsFull ? Full : Empty;
            }
        }

        public Status(Product product)
        {
            if (product.ContainerType.Equals("03") ||
                product.ContainerType.Equals("04") ||
                product.ContainerType.Equals("05") || product.IsErsa)
            {
                status = Empty | Full; // Set to 3 if any specific conditions are met
            }
            else
            {
                status = product.IsFull ? Full : Empty;
            }
        }

        public Status(IItem item)
        {
            Product product = sessionService.GetProduct(item.MatNr);
            // An item whose material number yields no product also gets both bits.
            if (product == null ||
                product.ContainerType.Equals("03") ||
                product.ContainerType.Equals("04") ||
                product.ContainerType.Equals("05"))
            {
                status = Empty | Full; // Set to 3 if any specific conditions are met
            }
            else
            {
                status = product.IsFull ? Full : Empty;
            }
        }

        /// <summary>
        /// Tests bit inclusion, not identity. Status 3 matches both "01" and "02"; status 2 matches
        /// "02" but not "01", since 2 &amp; 1 is 0.
        /// </summary>
        public bool Equals(string other)
        {
            Status comparableStatus = new Status(other);
            return (status & comparableStatus.status) == comparableStatus.status;
        }
    }
}
