/*
 * Holds one purchase request row for SQLite.Net table mapping, keyed by a string built from branch
 * and product. Quantity, PerCode and Exported raise PropertyChanged when their values change, so
 * bound views update. DisplayedQty picks between the tally text and the numeric quantity depending
 * on Tallying. Members marked Ignore stay out of the mapped table.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
	public class PurchaseRequest : INotifyPropertyChanged
	{
		private bool exported;
		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged( [CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// The key is recomputed on every read as BranchID-ProductID, e.g. branch 3 and product 42
		/// give "3-42"; the private setter discards any value assigned to it.
		/// </summary>
		[PrimaryKey]
		public string ID
		{
			get
			{
				return $"{BranchID}-{ProductID}";
			}
			private set
			{
			}
		}

		[NotNull]
		public int BranchID { get; set; }

		[NotNull]
		public int ProductID { get; set; }

		public string ProductCode { get; set; }

		[NotNull]
		public int SupplierID { get; set; }

		private decimal quantity;
		[NotNull]
		public decimal Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				if ( quantity != value )
				{
					quantity = value;
					OnPropertyChanged();
					// DisplayedQty is derived from Quantity, so its listeners are notified as
					// well.
					OnPropertyChanged(nameof(DisplayedQty));
				}
			}
		}

		[NotNull]
		public decimal Price { get; set; }

		private string perCode;
		[NotNull]
		public string PerCode
		{
			get
			{
				return perCode;
			}
			set
			{
				if ( value != perCode )
				{
					perCode = value;
					OnPropertyChanged();
				}
			}
		}

		[NotNull]
		public int PerID { get; set; }

		[NotNull]
		public bool Exported
		{
			get
			{
				return exported;
			}
			set
			{
				if ( exported != value )
				{
					exported = value;
					OnPropertyChanged();
				}
			}
		}

		public string TallyString { get; set; }

		[NotNull]
		public bool Processed { get; set; }

		[Ignore]
		public SimpleTally Tally { get; set; }

		[Ignore]
		public string DisplayedQty
		{
			get
			{
				// With Tallying true and an empty or null TallyString this shows "0"; with
				// Tallying false it shows Quantity's text instead.
				var val = string.IsNullOrEmpty(TallyString)?"0":TallyString;
				return Tallying ? val : Quantity.ToString();
			}
		}

		public bool Tallying { get; set; }

		public PurchaseRequest(int purchaseRequestId, int branchId, int productId, string productCode, int supplierId, decimal quantity, decimal price, string perCode, int perId, bool exported, string tallyString )
		{
		}

		/// <summary>
		/// Chains to the full constructor with exported set to false.
		/// </summary>
		public PurchaseRequest(int branchId, int productId, string productCode, ProductPerCode per, int supplierId, decimal quantity, decimal price, string tallyString) : this(branchId, productId, productCode, per, supplierId, quantity, price, tallyString, false )
		{
			
		}

		public PurchaseRequest( int branchId, int productId, string productCode, ProductPerCode per, int supplierId, decimal quantity, decimal price, string tallyString, bool exported )
		{
			BranchID = branchId;
			ProductID = productId;
			ProductCode = productCode;
			// A null per leaves PerCode null and sets PerID to 0.
			PerCode = per?.PerCode;
			PerID = per?.PerID ?? 0 ;
			SupplierID = supplierId;
			Quantity = quantity;
			Price = price;
			TallyString = tallyString;
			// Tally is built from the same tallyString that is kept in TallyString.
			Tally = new SimpleTally( tallyString, false );
			Exported = exported;
		}

		public PurchaseRequest()
		{
		}
	}
}
