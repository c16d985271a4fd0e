/*
 * Exception that carries an InventoryErrorCode and uses the code's name as its message; the
 * one-argument constructor passes a null inner exception.
 */
using System;

namespace MelriVik.Omni.Domain.DataModel.Inventory
{
    public class InventoryException : Exception
    {
        public InventoryErrorCode ErrorCode { get; private set; }

        public InventoryException(InventoryErrorCode errorCode)
            : this(errorCode, null)
        {
        }

        public InventoryException(InventoryErrorCode errorCode, Exception innerException)
            : base(errorCode.ToString(), innerException)
        {
            ErrorCode = errorCode;
        }
    }
}
