/*
 * A small product summary whose setters are private, so outside code can only give it values
 * through the four-argument constructor.
 */
namespace Brironix.VelroDex.Common.Objects
{
	public class ProductSummary
	{
		public ProductSummary()
		{
		}

		public ProductSummary(
			long productId,
			string productCode,
			string productDescription,
			bool special) : this()
		{
			ProductID = productId;
			ProductCode = productCode;
			Description = productDescription;
			Special = special;
		}

		public long ProductID { get; private set; }
		public string ProductCode { get; private set; }
		public string Description { get; private set; }
		public bool Special { get; private set; }

		/// <summary>
		/// The class declares no == operator, so this is reference equality. Two summaries with
		/// identical fields are unequal unless they are the same instance.
		/// </summary>
		public bool Equals(ProductSummary other)
		{
			return this == other;
		}
	}
}
