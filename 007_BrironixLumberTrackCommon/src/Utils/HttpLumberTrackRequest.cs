using System;
using System.Linq;

namespace Brironix.LumberTrack.Common.Utils
{
    // Inherits from HttpRequest to create a Custom utility that handles the 
    // special cases requested ignoring by certain calls the Generic Error Messages and be displayed.
    public class HttpLumberTrackRequest : HttpRequest
    {
        // This Flags will track the enabling of the Validator Error
        // according to what was set when the call hds been made.
        bool validateError;

        /// <summary>
        /// Leaves the base request without a URL; only the error-display flag is set.
        /// </summary>
        public HttpLumberTrackRequest(bool validateError)
        {
            this.validateError = validateError;
        }

        public HttpLumberTrackRequest(String url, bool validateError, string timeout = null ) : base(url, timeout)
        {
            this.validateError = validateError;
        }


        public HttpLumberTrackRequest(Uri uri, bool validateError = true, string timeout = null) : base(uri, timeout)
        {
            this.validateError = validateError;
        }

        /// <summary>
        /// Generic error messages are shown only when the request was built with validateError
        /// true. Otherwise they are dropped silently, so callers must check the result themselves.
        /// </summary>
        protected override void GetError<TResult>(TResult serializeValue)
        {
            if (validateError)
            {
                base.GetError(serializeValue);
            }
        } 
    }
}
