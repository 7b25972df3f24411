using Brironix.VelroDex.Common.Objects.Enumerations;
using System.Collections.Generic;

namespace Brironix.VelroDex.WebServices.Objects
{
    /// <summary>
    /// This is an utility class to calculate parameters to be passed on the
    /// calls to ProductGroupingService methods
    /// </summary>
    public class ProductGroupingParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductGroupingParameters"/> class.
        /// </summary>
        /// <param name="branchID">The branch id.</param>
        /// <param name="productIdentifier">The product identifier.</param>
        /// <param name="parameters">The parameters.</param>
        public ProductGroupingParameters(int branchID, ProductIdentifier productIdentifier, IEnumerable<KeyValuePair<string, string>> parameters)
        {
            // Parameters always starts with branchID, followed by the caller's pairs in the order
            // given.
            ProductIdentifier = productIdentifier;
            Parameters.Add(new KeyValuePair<string, string>("branchID", branchID.ToString()));
            // A null parameters sequence throws in AddRange, and duplicate keys are kept rather
            // than merged.
            Parameters.AddRange(parameters);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductGroupingParameters"/> class.
        /// </summary>
        /// <param name="branchID">The branch id.</param>
        /// <param name="userID">The user id.</param>
        /// <param name="productIdentifier">The product identifier.</param>
        /// <param name="parameters">The parameters.</param>
        public ProductGroupingParameters(int branchID, int userID, ProductIdentifier productIdentifier, IEnumerable<KeyValuePair<string, string>> parameters)
            : this(branchID, productIdentifier, parameters)
        {
            // userID is appended after the caller's pairs, so it is always the last entry.
            Parameters.Add(new KeyValuePair<string, string>("userID", userID.ToString()));
        }

        /// <summary>
        /// Gets a local list of params with parameters to be used by the call to Get methods on ProductGroupingService.
        /// </summary>
        public List<KeyValuePair<string, string>> Parameters { get; private set; } = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        public ProductIdentifier ProductIdentifier
        {
            get;
            private set;
        }
    }
}
