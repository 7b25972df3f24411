/*
 * A SQLite row that extends Per and ties a per code to one product in one branch, with a flag for
 * the default per. Its primary key is a string built from the three IDs.
 */
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    public class ProductPerCode : Per
    {
        /// <summary>
        /// Computed from the IDs, e.g. branch 3, product 1507, per 2 gives "3-1507-2". The setter
        /// ignores its value, which lets SQLite assign the column on load without changing the key.
        /// </summary>
        [PrimaryKey]
        public string Key
        {
            get
            {
                return $"{BranchID}-{ProductID}-{PerID}";
            }
            set
            {
            }
        }

        [NotNull]
        public int BranchID { get; set; }

        [NotNull]
        public int ProductID { get; set; }

        [NotNull]
        public int PerID { get; set; }

        [NotNull]
        public bool DefaultPer { get; set; }



    }
}
