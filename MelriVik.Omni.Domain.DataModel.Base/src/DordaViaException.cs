/*
 * Exception that carries a StatusCode. Its public constructor uses the code's name as the message,
 * while subclasses may pass their own text through the protected constructor.
 */
using System;

namespace MelriVik.Omni.Domain.DataModel.Base
{
    public class DordaViaException : Exception
    {
        public StatusCode StatusCode { get; private set; }

        public DordaViaException(StatusCode statusCode, Exception innerException)
            : this(statusCode, statusCode.ToString(), innerException)
        {
        }

        protected DordaViaException(StatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }
    }
}
