/*
 * AccApi throws this exception when a request fails at the transport level, and the underlying
 * error is kept as InnerException.
 */
using System;

namespace SELLAVEX.Acc.Core.Api
{
    [Serializable]
    public class AccApiException : Exception
    {
        public AccApiException()
        {
        }

        public AccApiException(string message)
            : base(message)
        {
        }

        public AccApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
