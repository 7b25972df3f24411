/*
 * Per-length stock figures for one product in one branch. They use decimal? so that any figure can
 * be absent. The base class holds the per code and the nine stock quantities, and this class adds
 * the product ID, length and branch ID.
 */
namespace Brironix.VelroDex.Common.Objects
{
	/// <summary>
	///     StockByLengthDetail is a StockDetail, providing stock information per product, per length.
	/// </summary>
    public class StockByLengthDetail: StockDetail<decimal?>
    {
		/// <summary>
		/// The nine figures are forwarded to the base constructor in the same order. Product,
		/// length and branch can only be set here because their setters are private.
		/// </summary>
		public StockByLengthDetail(
			long productId,
			decimal length,
			string perCode,
			long branchId,
			decimal? actual,
			decimal? available,
			decimal? onOrder,
			decimal? due,
			decimal? allocated,
			decimal? reserved,
			decimal? suspense,
			decimal? thirdParty,
			decimal? awaitingProcessing)
	        : base(
		        perCode,
		        actual,
		        available,
		        onOrder,
		        due,
		        allocated,
		        reserved,
		        suspense,
		        thirdParty,
		        awaitingProcessing)
		{
			ProductID = productId;
			Length = length;
			BranchID = branchId;
		}

	    public long ProductID { get; private set; }
	    public decimal Length { get; private set; }
	    public long BranchID { get; private set; }

    }
}
