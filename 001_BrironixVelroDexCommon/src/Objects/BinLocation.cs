/*
 * Holds bin location names, and a list of them that is built from and written back to one
 * comma-separated string. BinLocations parses the text through Sanitize, which trims spaces and
 * commas and collapses repeated commas. It then adds each piece as a BinLocation, skipping names
 * that already match case-insensitively. Changes made through the list raise ListUpdated with the
 * list itself. Sort stores a direction that Compare reads, and ToString joins the names back with
 * commas, which TooLong checks against a 255-character limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms.Xaml;
using Brironix.VelroDex.Common.Objects.Enumerations;

namespace Brironix.VelroDex.Common.Objects
{
    public class BinLocation : IComparable<BinLocation>
    {
        private string name = null;

        public BinLocation(string name)
        {
            // Empty names are rejected too, both with ArgumentNullException.
            if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("VelroDexStockBinLocation.name");

            this.Name = name;
        }

        #region Properties
        public string Name
        {
            get { return name; }
            set
            {
                // The check runs only when the value differs, so reassigning the current name
                // never throws, while null or empty otherwise does.
                if (Name != value)
                {
                    if (String.IsNullOrEmpty(value)) throw new ArgumentNullException("BinLocation.Name");

                    name = value;
                }
            }
        }
        #endregion Properties

        #region Overrides
        public override bool Equals(object other)
        {
            // Names match ignoring case under the current culture, so "a1" equals "A1";
            // GetHashCode uses the same comparer so hashing agrees with this equality.
            return (other != null && other is BinLocation && this.Name.Equals(((BinLocation)other).Name, StringComparison.CurrentCultureIgnoreCase));
        }

        public override int GetHashCode()
        {
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(this.Name);
        }
        #endregion Overrides

        #region IComparable<T>
        public int CompareTo(BinLocation other)
        {
            // Ordering uses culture-sensitive String.CompareTo, which does not ignore case as
            // Equals does; a null other compares as "", so any non-empty name sorts after it.
            return this.Name.CompareTo(other != null ? other.Name : "");
        }
        #endregion IComparable<T>
    }

    public class BinLocations : IList<BinLocation>, IComparer<BinLocation>
    {
        private static readonly char[] binLocationSeparators = new char[] { ',' };

        private IList<BinLocation> bins = null;
        /// <summary>
        /// Null until Sort sets it; Compare reads its Value without a check, so Compare needs Sort
        /// to have run first.
        /// </summary>
        private ListSortDirection? sortDirection;
        private static readonly int FieldLength = 255;

        #region ListUpdated event handling
        public delegate void ListUpdatedHandler(BinLocations bins);
        /// <summary>
        /// Subscribers get the list itself after each change; Add skips the event when the item was
        /// already present, and Remove skips it when nothing was removed.
        /// </summary>
        public event ListUpdatedHandler ListUpdated;
        #endregion ListUpdate event handling

        public string Name { get; set; }

        #region Supporting Methods

        /// <summary>
        /// Returns null for null or empty input; otherwise it trims, collapses doubled commas and
        /// repeats until a pass changes nothing. For ",,A,,,B," the first pass gives "A,,B", the
        /// second "A,B", and the third returns it unchanged.
        /// </summary>
        private string Sanitize(string binLocations)
        {
            string sanitized = null;

            if (!String.IsNullOrEmpty(binLocations))
            {
                // Remove any leading and trailing spaces and commas which are used as separators.
                sanitized = binLocations.Trim().Trim(BinLocations.binLocationSeparators);

                foreach (char separator in BinLocations.binLocationSeparators)
                {
                    // Replace any duplicate separators in a row.
                    // NOTE: This is safe since more than one sanitization pass performed, if needed.
                    sanitized = sanitized.Replace(new String(separator, 2), new String(separator, 1));
                }

                if (sanitized != binLocations)
                {
                    // Redo sanitization to remove any remaining anomalies, caused by multiple passes.
                    // For example: ",,,A" needs 2 passes for ",A"
                    sanitized = Sanitize(sanitized);
                }
            }

            return sanitized;
        }

        /// <summary>
        /// Calls subscribers synchronously and does nothing when none are attached.
        /// </summary>
        private void NotifyListUpdated()
        {
            if (this.ListUpdated != null)
            {
                this.ListUpdated(this);
            }
        }

        #endregion Supporting Methods

        #region IList<BinLocation>

        public BinLocations() : this(null) { }

        public BinLocations(String binLocations)
        {
            bins = new List<BinLocation>();

            binLocations = Sanitize(binLocations);

            if (!String.IsNullOrEmpty(binLocations))
            {
                // Split pieces still go through Add(string), so spaces around commas are trimmed,
                // blank pieces dropped and case-insensitive repeats kept once: " A , a ,B" gives
                // "A,B".
                string[] locations = binLocations.Split(BinLocations.binLocationSeparators);
                foreach (string location in locations)
                {
                    Add(location);
                }
            }
        }

        public void Add(string item)
        {
            item = Sanitize(item);

            if (!String.IsNullOrEmpty(item))
            {
                Add(new BinLocation(item));
            }
        }

        /// <summary>
        /// Builds a new list holding the same BinLocation instances; Name, sort direction and
        /// ListUpdated subscribers are not carried over.
        /// </summary>
        public BinLocations Clone()
        {
            BinLocations clone = new BinLocations();

            if (this != null)
            {
                foreach (BinLocation bin in this)
                {
                    clone.Add(bin);
                }
            }

            return clone;
        }

        /// <summary>
        /// Items already present are skipped by Add; subscribers hear once per added item and once
        /// more at the end.
        /// </summary>
        public void Merge(BinLocations other)
        {
            foreach (BinLocation otherBin in other.bins)
            {
                this.Add(otherBin);
            }

            NotifyListUpdated();
        }

        /// <summary>
        /// The direction is stored before sorting because Compare reads it; the cast holds since
        /// the constructor always creates a List.
        /// </summary>
        public void Sort(ListSortDirection sortDirection)
        {
            this.sortDirection = sortDirection;
            ((List<BinLocation>)this.bins).Sort(this);

            NotifyListUpdated();
        }

        /// <summary>
        /// Only matching items are removed, each raising ListUpdated, then the event fires once
        /// more even if nothing was removed.
        /// </summary>
        public void RemoveAll(BinLocations other)
        {
            foreach (BinLocation bin in other.bins)
            {
                if (this.Contains(bin))
                {
                    this.Remove(bin);
                }
            }

            NotifyListUpdated();
        }

        /// <summary>
        /// True when the comma-joined names exceed FieldLength, 255 characters.
        /// </summary>
        public bool TooLong => ToString().Length > FieldLength;

        /// <summary>
        /// Joins names with single commas and no spaces: bins A and B give "A,B", and an empty list
        /// gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder bl = new StringBuilder();

            if (this.bins.Count > 0)
            {
                bl.Append(this.bins[0].Name);

                if (this.bins.Count > 1)
                {
                    for (int i = 1; i < this.bins.Count; i++)
                    {
                        bl.Append(',').Append(this.bins[i].Name);
                    }
                }
            }

            return bl.ToString();
        }

        public int IndexOf(BinLocation item)
        {
            return this.bins.IndexOf(item);
        }

        /// <summary>
        /// Unlike Add(BinLocation), this and the indexer setter insert without checking for
        /// duplicates.
        /// </summary>
        public void Insert(int index, BinLocation item)
        {
            this.bins.Insert(index, item);

            NotifyListUpdated();
        }

        public void RemoveAt(int index)
        {
            this.bins.RemoveAt(index);

            NotifyListUpdated();
        }

        public BinLocation this[int index]
        {
            get
            {
                return this.bins[index];
            }
            set
            {
                this.bins[index] = value;

                NotifyListUpdated();
            }
        }

        /// <summary>
        /// Contains relies on BinLocation.Equals, so a name differing only in case counts as
        /// present.
        /// </summary>
        public void Add(BinLocation item)
        {
            if (!Contains(item))
            {
                this.bins.Add(item);

                NotifyListUpdated();
            }
        }

        public void Clear()
        {
            this.bins.Clear();

            NotifyListUpdated();
        }

        public bool Contains(BinLocation item)
        {
            return this.bins.Contains(item);
        }

        public void CopyTo(BinLocation[] array, int arrayIndex)
        {
            this.bins.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.bins.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.bins.IsReadOnly; }
        }

        public bool Remove(BinLocation item)
        {
            bool removed = this.bins.Remove(item);

            if (removed)
            {
                NotifyListUpdated();
            }

            return removed;
        }
        #endregion IList<BinLocation>

        #region IEnumerable<BinLocation>Members
        public IEnumerator<BinLocation> GetEnumerator()
        {
            return this.bins.GetEnumerator();
        }
        #endregion IEnumerable<ProductBin>Members

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.bins.GetEnumerator();
        }
        #endregion IEnumerable Members

        #region IComparer<T>
        /// <summary>
        /// Reverses the BinLocation.CompareTo result when the stored direction is Descending; any
        /// other direction keeps ascending order.
        /// </summary>
        public int Compare(BinLocation x, BinLocation y)
        {
            int result = x.CompareTo(y);
            if (sortDirection.Value == ListSortDirection.Descending)
            {
                result *= -1;
            }
            return result;
        }
        #endregion IComparer<T>
    }
}
