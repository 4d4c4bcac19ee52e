/*
 * Holds the outcome of one call: a Result or a list of errors, plus URL and raw text for
 * diagnostics. A null or empty Errors means success.
 */
using System;
using System.Collections.Generic;

namespace SELLAVEX.Acc.Core.Api
{
    public class AccApiResponse<T>
    {
        public T Result { get; set; }
        public List<AccError> Errors { get; set; }
        public Uri RequestUrl { get; set; }
        public string ErrorString { get; set; }
        public string RequestContent { get; set; }
        public string ResponseContent { get; set; }

        public bool HasErrors { get { return Errors != null && Errors.Count > 0; } }
    }
}
