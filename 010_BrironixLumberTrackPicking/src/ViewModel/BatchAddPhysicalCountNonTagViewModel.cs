/*
 * Backs a form for adding and editing non-tagged product count rows under one physical count
 * number and location, stored in the BatchPhysicalCountTagsProducts table of the local
 * LumberTrackPicking.db database. The constructor fixes PCNumber, Location and CountBy and loads
 * the existing rows into Products. Each of the fifteen attribute setters strips commas and
 * rebuilds InventoryAttributes, a comma-joined string. ValidateRow uses that string, with
 * PCNumber, Location and Product, to spot a duplicate, and InsertProduct and UpdateProduct write
 * it. Both writes run on a worker thread, report through MessageInsertProduct and clear the entry
 * fields on success, and bound properties announce changes through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Non Tag Batch Add Physical Count
    /// </summary>
    public class BatchAddPhysicalCountNonTagViewModel : INotifyPropertyChanged
	{
        /// <summary>
        /// PCNumber
        /// </summary>
        private int pcnumber;
        /// <summary>
        /// Location
        /// </summary>
        private string location;
        /// <summary>
        /// PT
        /// </summary>
        private string pt;
        /// <summary>
        /// Product
        /// </summary>
        private string product;
        /// <summary>
        /// Attribute1
        /// </summary>
        private string attribute1;
        /// <summary>
        /// Attribute2
        /// </summary>
        private string attribute2;
        /// <summary>
        /// Attribute3
        /// </summary>
        private string attribute3;
        /// <summary>
        /// Attribute4
        /// </summary>
        private string attribute4;
        /// <summary>
        /// Attribute5
        /// </summary>
        private string attribute5;
        /// <summary>
        /// Attribute6
        /// </summary>
        private string attribute6;
        /// <summary>
        /// Attribute7
        /// </summary>
        private string attribute7;
        /// <summary>
        /// Attribute8
        /// </summary>
        private string attribute8;
        /// <summary>
        /// Attribute9
        /// </summary>
        private string attribute9;
        /// <summary>
        /// Attribute10
        /// </summary>
        private string attribute10;
        /// <summary>
        /// Attribute11
        /// </summary>
        private string attribute11;
        /// <summary>
        /// Attribute12
        /// </summary>
        private string attribute12;
        /// <summary>
        /// Attribute13
        /// </summary>
        private string attribute13;
        /// <summary>
        /// Attribute14
        /// </summary>
        private string attribute14;
        /// <summary>
        /// Attribute15
        /// </summary>
        private string attribute15;
        /// <summary>
        /// InventoryAttributes2
        /// </summary>
        private string invattr2;
        /// <summary>
        /// InventoryAttributes
        /// </summary>
        private string invattr;
        /// <summary>
        /// Count
        /// </summary>
        private string count;
        /// <summary>
        /// SubLoc
        /// </summary>
		private string subloc;

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// PCNumber
        /// </summary>
        public int PCNumber
        {
            get
            {
                return pcnumber;
            }
            set
            {
                // The setter raises PropertyChanged only when the value really changes, so a
                // binding that writes back the same number causes no further notification; the
                // other plain setters in this class follow the same rule.
                if (pcnumber != value)
                {
                    pcnumber = value;
                    OnPropertyChanged("PCNumber");
                }
            }
        }

        /// <summary>
        /// Location
        /// </summary>
        public string Location
        {
            get
            {
                return location;
            }
            set
            {
                // Location is fixed by the constructor and kept by ClearValues; it is part of both
                // the duplicate check in ValidateRow and the Where clause of UpdateProduct.
                if (location != value)
                {
                    location = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        /// <summary>
        /// PT
        /// </summary>
        public string PT
        {
            get
            {
                return pt;
            }
            set
            {
                // PT is cleared by ClearValues; in UpdateProduct its new value is written while
                // its old value, passed as oldTag, selects the row.
                if (pt != value)
                {
                    pt = value;
                    OnPropertyChanged("PT");
                }
            }
        }

        /// <summary>
        /// Product
        /// </summary>
        public string Product
        {
            get
            {
                return product;
            }
            set
            {
                // Product is one of the four fields ValidateRow matches on, and ClearValues resets
                // it after each successful write.
                if (product != value)
                {
                    product = value;
                    OnPropertyChanged("Product");
                }
            }
        }

        /// <summary>
        /// Attribute1
        /// </summary>
        public string Attribute1
        {
            get
            {
                return attribute1;
            }
            set
            {
                if (attribute1 != value)
                {
                    // Commas are removed because InventoryAttributes joins the fifteen attributes
                    // with commas; a comma inside a value would shift every later attribute by one
                    // slot in the joined string.
                    attribute1 = value.Replace(",","");
                    OnPropertyChanged("Attribute1");
                }
                // This call sits outside the change check, so InventoryAttributes is rebuilt on
                // every write to the attribute, even when the value is the same.
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute2
        /// </summary>
        public string Attribute2
        {
            get
            {
                return attribute2;
            }
            set
            {
                if (attribute2 != value)
                {
                    attribute2 = value.Replace(",", "");
                    OnPropertyChanged("Attribute2");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute3
        /// </summary>
        public string Attribute3
        {
            get
            {
                return attribute3;
            }
            set
            {
                if (attribute3 != value)
                {
                    attribute3 = value.Replace(",", "");
                    OnPropertyChanged("Attribute3");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute4
        /// </summary>
        public string Attribute4
        {
            get
            {
                return attribute4;
            }
            set
            {
                if (attribute4 != value)
                {
                    attribute4 = value.Replace(",", "");
                    OnPropertyChanged("Attribute4");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute5
        /// </summary>
        public string Attribute5
        {
            get
            {
                return attribute5;
            }
            set
            {
                if (attribute5 != value)
                {
                    attribute5 = value.Replace(",", "");
                    OnPropertyChanged("Attribute5");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute6
        /// </summary>
        public string Attribute6
        {
            get
            {
                return attribute6;
            }
            set
            {
                if (attribute6 != value)
                {
                    attribute6 = value.Replace(",", "");
                    OnPropertyChanged("Attribute6");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute7
        /// </summary>
        public string Attribute7
        {
            get
            {
                return attribute7;
            }
            set
            {
                if (attribute7 != value)
                {
                    attribute7 = value.Replace(",", "");
                    OnPropertyChanged("Attribute7");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute8
        /// </summary>
        public string Attribute8
        {
            get
            {
                return attribute8;
            }
            set
            {
                if (attribute8 != value)
                {
                    attribute8 = value.Replace(",", "");
                    OnPropertyChanged("Attribute8");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute9
        /// </summary>
        public string Attribute9
        {
            get
            {
                return attribute9;
            }
            set
            {
                if (attribute9 != value)
                {
                    attribute9 = value.Replace(",", "");
                    OnPropertyChanged("Attribute9");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute10
        /// </summary>
        public string Attribute10
        {
            get
            {
                return attribute10;
            }
            set
            {
                if (attribute10 != value)
                {
                    attribute10 = value.Replace(",", "");
                    OnPropertyChanged("Attribute10");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute11
        /// </summary>
        public string Attribute11
        {
            get
            {
                return attribute11;
            }
            set
            {
                if (attribute11 != value)
                {
                    attribute11 = value.Replace(",", "");
                    OnPropertyChanged("Attribute11");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute12
        /// </summary>
        public string Attribute12
        {
            get
            {
                return attribute12;
            }
            set
            {
                if (attribute12 != value)
                {
                    attribute12 = value.Replace(",", "");
                    OnPropertyChanged("Attribute12");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute13
        /// </summary>
        public string Attribute13
        {
            get
            {
                return attribute13;
            }
            set
            {
                if (attribute13 != value)
                {
                    attribute13 = value.Replace(",", "");
                    OnPropertyChanged("Attribute13");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute14
        /// </summary>
        public string Attribute14
        {
            get
            {
                return attribute14;
            }
            set
            {
                if (attribute14 != value)
                {
                    attribute14 = value.Replace(",", "");
                    OnPropertyChanged("Attribute14");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// Attribute15
        /// </summary>
        public string Attribute15
        {
            get
            {
                return attribute15;
            }
            set
            {
                if (attribute15 != value)
                {
                    attribute15 = value.Replace(",", "");
                    OnPropertyChanged("Attribute15");
                }
                SetInventoryAttributes();
            }
        }

        /// <summary>
        /// InventoryAttributes2
        /// </summary>
        public string InventoryAttributes2
        {
            get
            {
                return invattr2;
            }
            set
            {
                if (invattr2 != value)
                {
                    invattr2 = value;
                    OnPropertyChanged("InventoryAttributes2");
                }
            }
        }

        /// <summary>
        /// InventoryAttributes
        /// </summary>
        public string InventoryAttributes
        {
            get
            {
                return invattr;
            }
            set
            {
                // SetInventoryAttributes writes through this setter, so each attribute edit that
                // alters the joined string also raises a change notice for InventoryAttributes.
                if (invattr != value)
                {
                    invattr = value;
                    OnPropertyChanged("InventoryAttributes");
                }
            }
        }

        /// <summary>
        /// Count
        /// </summary>
        public string Count
        {
            get
            {
                return count;
            }
            set
            {
                // Count is kept as the entered text; InsertProduct and UpdateProduct pass it to
                // the SQL as it is, while the other text columns are replaced by an empty string
                // when null.
                if (count != value)
                {
                    count = value;
                    OnPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// SubLoc
        /// </summary>
        public string SubLoc
        {
            get { return subloc; }
            set
            {
                // SubLoc is written by both InsertProduct and UpdateProduct, but ClearValues does
                // not reset it, so it carries over to the next row entered.
                if (subloc != value)
                {
                    subloc = value;
                    OnPropertyChanged("SubLoc");
                }
            }
        }

        /// <summary>
        /// Products
        /// </summary>
        public List<BatchPhysicalCountTagsProducts> Products { get; set; }

        /// <summary>
        /// Local database
        /// </summary>
        public ILocalBase LocalDB { get; set; }

        /// <summary>
        /// MessageInsertProduct
        /// </summary>
        public string MessageInsertProduct { get; set; }

        /// <summary>
        /// CountBy
        /// </summary>
        public string CountBy { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public BatchAddPhysicalCountNonTagViewModel(int PC, string loc, string countBy)
		{
            Title = "Add Physical Count";
            // LocalDB has to be resolved before GetProducts runs, because GetProducts reads
            // through it.
            LocalDB = DependencyService.Get<ILocalBase>();
            // These assignments go through the setters, so they raise PropertyChanged just as
            // later edits do.
            PCNumber = PC;
            Location = loc;
            CountBy = countBy;
            GetProducts();
		}

        /// <summary>
        /// Gets Products
        /// </summary>
        private void GetProducts()
        {
            // The predicate accepts every row, so Products receives the whole
            // BatchPhysicalCountTagsProducts set from LumberTrackPicking.db, not only the rows for
            // this PCNumber and Location; ValidateRow and InsertProduct work over that full list.
            Func<BatchPhysicalCountTagsProducts, bool> predicate = delegate (BatchPhysicalCountTagsProducts w)
            {
                return true;
            };
            // Products is replaced by a fresh list on each call, and it is the list ValidateRow
            // scans, so the check is only as current as the last GetProducts call.
            Products = LocalDB.ExecuteQuery("LumberTrackPicking.db", predicate);
        }

        /// <summary>
        /// Sets the Inventory Attributes
        /// </summary>
        private void SetInventoryAttributes()
        {
            // Joins all fifteen attributes with a comma between each pair, fourteen commas in all,
            // and a null attribute adds nothing. Example: Attribute1 "2x4", Attribute2 "8" and the
            // rest null give "2x4,8" followed by thirteen more commas. Because the setters strip
            // commas, splitting this string on commas gives back the fifteen values in order.
            InventoryAttributes = ((Attribute1 + "," + Attribute2) + "," + Attribute3) + "," + Attribute4 + "," + Attribute5 + "," + Attribute6 + "," + Attribute7 + "," + Attribute8 + "," + Attribute9 + "," + Attribute10 + "," + Attribute11 + "," + Attribute12 + "," + Attribute13 + "," + Attribute14 + "," + Attribute15;
        }

        /// <summary>
        /// Validates the Row
        /// </summary>
        /// <returns></returns>
        public bool ValidateRow()
        {
            // Returns true when the row may be added and false when Products already holds a row
            // with the same PCNumber, Location, Product and InventoryAttributes; SubLoc, PT and
            // Count play no part in the match.
            bool retDb = true;
            // The comparison is exact and case-sensitive and runs over the cached Products list,
            // so a row written since the last GetProducts call is not seen. Example: two entries
            // that differ only in Attribute15 produce different InventoryAttributes strings, and
            // both pass.
            if (Products.Any((BatchPhysicalCountTagsProducts x) => x.PCNumber == PCNumber && x.Location == Location && x.Product == Product && x.InventoryAttributes == InventoryAttributes))
            {
                retDb = false;
            }
            return retDb;
        }

        /// <summary>
        /// Insert a new product
        /// </summary>
        /// <returns></returns>
        public Task<bool> InsertProduct()
		{
            // The flag starts false and becomes true only after the insert returns without
            // throwing.
            var result = false;
            return Task.Run(() =>
            {
                try
                {
                    // Products is reloaded first so that the next ProductId is taken from the rows
                    // now in the table.
                    GetProducts();
                    // The new ProductId is the ProductId of the last row returned plus one, or 1
                    // when the table is empty. Example: if the last row has ProductId 7, the new
                    // row gets 8.
                    int prodId = 1;
                    if (Products != null && Products.Count > 0)
                    {
                        var prod = Products.LastOrDefault();
                        prodId = prod.ProductId + 1;
                    }

                    // The nine values are bound to ? placeholders in the order of the column list,
                    // so the object array below must keep that order. Null text fields become
                    // empty strings, while PCNumber, Count and prodId pass as they are.
                    string str = "Insert into BatchPhysicalCountTagsProducts (PCNumber, Location, SubLoc, PT, Product, InventoryAttributes, Count, CountBy, ProductId) Values (";
                    str = str + "?, ?, ?, ?, ?, ?, ?, ?, ?)";

                    LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { PCNumber, Location ?? string.Empty, SubLoc ?? string.Empty, PT ?? string.Empty, Product ?? string.Empty, InventoryAttributes ?? string.Empty, Count, CountBy ?? string.Empty, prodId });

                    // Reloading after the insert lets a following ValidateRow treat the new row as
                    // a duplicate.
                    GetProducts();
                    result = true;
                    MessageInsertProduct = "Product successfully added.";
                    // ClearValues resets PT, Product, the attributes, InventoryAttributes and
                    // Count but keeps PCNumber, Location, SubLoc and CountBy, so the next row is
                    // entered under the same count and location.
                    ClearValues();
                }
                catch (Exception ex)
                {
                    // Any exception from reading, inserting or clearing ends here; its message
                    // becomes MessageInsertProduct and the task result is false.
                    result = false;
                    MessageInsertProduct = ex.Message;
                }

                return result;
            });
		}

        /// <summary>
        /// Updates a product
        /// </summary>
        /// <returns></returns>
        public Task<bool> UpdateProduct(string oldTag, string oldAttr)
        {
            // oldTag and oldAttr are the PT and InventoryAttributes the row had before editing.
            // Together with PCNumber and Location they select the rows to change, so every row
            // matching all four gets the new values.
            var result = false;
            return Task.Run(() =>
            {
                try
                {
                    // Products is reloaded before the update, though the update statement itself
                    // does not consult it.
                    GetProducts();

                    string str = "Update BatchPhysicalCountTagsProducts Set PT = ?, SubLoc = ?, Product = ?, InventoryAttributes = ?, Count = ?";
                    str = str + " Where PCNumber = ? and Location = ? and PT = ? and InventoryAttributes = ?";

                    // Placeholder order is the five new values for the Set clause, then PCNumber,
                    // Location, oldTag and oldAttr for the Where clause. Null texts become empty
                    // strings, so a null oldTag matches a PT that was stored as an empty string.
                    LocalDB.ExecuteSQL("LumberTrackPicking.db", str, new object[] { PT ?? string.Empty, SubLoc ?? string.Empty, Product ?? string.Empty, InventoryAttributes ?? string.Empty, Count, PCNumber, Location ?? string.Empty, oldTag ?? string.Empty, oldAttr ?? string.Empty });

                    result = true;
                    MessageInsertProduct = "Product successfully updated.";
                    // On success the entry fields are cleared just as after an insert, and the
                    // same catch below turns any exception into a false result and its message.
                    ClearValues();
                }
                catch (Exception ex)
                {
                    result = false;
                    MessageInsertProduct = ex.Message;
                }

                return result;
            });
        }

        /// <summary>
        /// Clear Values of the form
        /// </summary>
        public void ClearValues()
        {
            // Resets only the fields of one product row; PCNumber, Location, SubLoc and CountBy
            // stay, and Products is not reloaded.
            PT = string.Empty;
            Product = string.Empty;
            Attribute1 = string.Empty;
            Attribute2 = string.Empty;
            Attribute3 = string.Empty;
            Attribute4 = string.Empty;
            Attribute5 = string.Empty;
            Attribute6 = string.Empty;
            Attribute7 = string.Empty;
            Attribute8 = string.Empty;
            Attribute9 = string.Empty;
            Attribute10 = string.Empty;
            Attribute11 = string.Empty;
            Attribute12 = string.Empty;
            Attribute13 = string.Empty;
            Attribute14 = string.Empty;
            Attribute15 = string.Empty;
            // Must come after the attribute lines: each attribute reset rebuilds
            // InventoryAttributes, which would otherwise be left as fourteen commas with no text
            // between them.
            InventoryAttributes = string.Empty;
            // Count becomes empty text rather than null.
            Count = string.Empty;
        }

        /// <summary>
        /// Field PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged function
        /// </summary>
        /// <param name="property"></param>
		protected virtual void OnPropertyChanged(string property)
		{
			// The handler is copied to a local first, so a subscriber removed on another thread
			// between the null check and the call cannot leave a null delegate to invoke.
			var changed = PropertyChanged;

			if (changed != null)
			{
				changed(this, new PropertyChangedEventArgs(property));
			}
		}
    }
}
