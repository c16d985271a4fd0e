/*
 * DordaViaException subclass that never takes an inner exception; its message is either the status
 * code's name or the text given.
 */
namespace MelriVik.Omni.Domain.DataModel.Base
{
    public class LSOmniException : DordaViaException
    {
        public LSOmniException(StatusCode statusCode)
            : base(statusCode, statusCode.ToString(), null)
        {
        }

        public LSOmniException(StatusCode statusCode, string message)
            : base(statusCode, message, null)
        {
        }
    }
}
