namespace Brironix.VelroDex.Common.Objects
{
    /// <summary>
    /// Result of one label print request for a product and template.
    /// </summary>
    public class LabelsRequestResult
    {
        /// <summary>
        /// The request number
        /// </summary>
        public int RequestNumber { get; set; }

        /// <summary>
        /// The product code for the information
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// The template used with these request results
        /// </summary>
        public string TemplateName { get; set; }
        /// <summary>
        /// The type of error message.
        /// </summary>
        public string ErrorType { get; set; }
        /// <summary>
        /// The error message.
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Determines if the print job generated no errors.
        /// </summary>
        public bool IsSuccessful { get { return string.IsNullOrWhiteSpace(ErrorType); } }
    }
}
