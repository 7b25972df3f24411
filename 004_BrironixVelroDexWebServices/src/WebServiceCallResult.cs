using System;

namespace Brironix.VelroDex.WebServices
{
    /// <summary>
    /// WebServiceCallResult
    /// </summary>
    public class WebServiceCallResult<T>
    {
        /// <summary>
        /// Backing field, used only while no Error is set.
        /// </summary>
        private string errorMessage;

        public WebServiceCallResult()
        {
        }

        public WebServiceCallResult(T value)
            : this()
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public T Value { get; set; }


        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public Exception Error { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage
        {
            get
            {
                // An exception takes precedence, so once Error is set its Message hides any stored
                // text.
                if (Error != null)
                    return Error.Message;
                else
                    return errorMessage;
            }

            set
            {
                // Writes are ignored once Error is set, so set Error after the message or the
                // message is lost.
                if (Error == null)
                    errorMessage = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="WebServiceCallResult{T}"/> is successful.
        /// </summary>
        /// <value>
        ///   <c>true</c> if successful; otherwise, <c>false</c>.
        /// </value>
        public bool Successful
        {
            // A non-empty message alone makes the call unsuccessful even when no exception was
            // recorded.
            get { return Error == null && string.IsNullOrEmpty(ErrorMessage); }
        }
    }
}
