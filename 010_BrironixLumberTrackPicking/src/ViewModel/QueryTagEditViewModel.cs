/*
 * Loads one inventory tag by number with an HTTP GET. It copies the first tag record's values,
 * labels and field types into bindable properties, then chooses a detailed or non-detailed split
 * layout. The constructor waits on GetTagsInfo, so a finished instance holds either the tag data
 * or an error text in RootMessage. The other methods work on that state: GetDetails fills Details
 * from a split-with-details view model and sets each row's label, GetTotalFromModel sums volume,
 * length and count over a detail collection, and UpdateButtonEnabledState limits the split value
 * against CurrentDetail. Properties with backing fields raise PropertyChanged through
 * OnPropertyChanged when their value changes; auto-properties raise nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.WithDetail;
using Brironix.LumberTrack.Picking.Model.JSON.TagSplit.NoDetail;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    /// <summary>
    /// Tag query edit view model.
    /// </summary>
    [Url("web/v1/Inventory/MobileTags")]
    public class QueryTagEditViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Construction does not finish until the tag request has completed. Every value copied
        /// after the error check comes from the first record in Tags.Tag, so any further records in
        /// the response are ignored.
        /// </summary>
        public QueryTagEditViewModel(string tag)
        {
            Title = "Split";
            TagNumber = tag;
            // These two tag-type visibility flags are set before the request, so they stay true
            // even when the load ends with an error.
            IsVisibleCboTagType = true;
            IsVisibleTagTypeLabel = true;
            // Result blocks on the task from GetTagsInfo. Because the request runs inside
            // Task.Run, its continuation does not need the calling thread to resume. A failed
            // request surfaces here wrapped in an AggregateException.
            RootEditTag = GetTagsInfo().Result;

            // check for error
            if (RootEditTag.errors.Count > 0)
            {
                // Only the first error message is kept. The early return leaves every tag value,
                // label and layout flag at its default, so callers should check RootMessage before
                // using them.
                RootMessage = RootEditTag.errors[0]._errorMsg;
                return;
            }
            // The detailed layout needs both at least one detail row and useGrid on the first tag.
            // A null Detail makes the comparison null, which counts as false, so Detail = null
            // with useGrid = true still takes the non-detail branch.
            if (RootEditTag.Tags.Detail?.Count > 0 && RootEditTag.Tags.Tag.FirstOrDefault().useGrid)
            {
                IsEditDetailsVisible = true;
                SplitOption = QueryTagSplitOptions.TagSplitOptions.Detailed;
                IsVisibleDetailsGrid = true;
                IsVisibleNoDetailsGrid = false;
                // Direct entry of the split value is switched off in the detailed layout and
                // switched on in the other branch.
                IsEnabledSplitValue = false;
            }
            else
            {
                // IsEditDetailsVisible stays false here, because only the detailed branch sets it.
                SplitOption = QueryTagSplitOptions.TagSplitOptions.NonDetail;
                IsVisibleNoDetailsGrid = true;
                IsVisibleDetailsGrid = false;
                IsEnabledSplitValue = true;
            }
            // LabelUnits and PiecesUnit both take piecesUnit, but only LabelUnits raises a change
            // notification.
            LabelUnits = RootEditTag.Tags.Tag.FirstOrDefault().piecesUnit;
            TagType = RootEditTag.Tags.Tag.FirstOrDefault().tagType;
            ProductType = RootEditTag.Tags.Tag.FirstOrDefault().proType;
            // The comparison is exact and case-sensitive, so only "FL" turns on
            // IsVisibleProductQty, and nothing here turns it off again.
            if (ProductType == "FL")
            {
                IsVisibleProductQty = true;
            }
            Product = RootEditTag.Tags.Tag.FirstOrDefault().product;
            Pieces = RootEditTag.Tags.Tag.FirstOrDefault().pieces;

            AttributesKey = RootEditTag.Tags.Tag.FirstOrDefault().attributesKey;

            // Attribute values are copied as received, including null; unlike the category values
            // below, they are not normalised.
            Attr1Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute01;
            Attr2Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute02;
            Attr3Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute03;
            Attr4Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute04;
            Attr5Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute05;
            Attr6Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute06;
            Attr7Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute07;
            Attr8Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute08;
            Attr9Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute09;
            Attr10Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute10;
            Attr11Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute11;
            Attr12Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute12;
            Attr13Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute13;
            Attr14Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute14;

            Attr15Value = RootEditTag.Tags.Tag.FirstOrDefault().attribute15;

            Cat1Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat1;
            // A null or empty category value is stored as string.Empty, so Cat1Value through
            // Cat6Value hold no null after construction until something assigns them again.
            if (string.IsNullOrEmpty(Cat1Value))
            {
                Cat1Value = string.Empty;
            }
            Cat2Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat2;
            if (string.IsNullOrEmpty(Cat2Value))
            {
                Cat2Value = string.Empty;
            }
            Cat3Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat3;
            if (string.IsNullOrEmpty(Cat3Value))
            {
                Cat3Value = string.Empty;
            }
            Cat4Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat4;
            if (string.IsNullOrEmpty(Cat4Value))
            {
                Cat4Value = string.Empty;
            }
            Cat5Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat5;
            if (string.IsNullOrEmpty(Cat5Value))
            {
                Cat5Value = string.Empty;
            }
            Cat6Value = RootEditTag.Tags.Tag.FirstOrDefault().tagCat6;
            if (string.IsNullOrEmpty(Cat6Value))
            {
                Cat6Value = string.Empty;
            }

            // The labels and the type fields that follow are plain auto-properties: they are read
            // once here, and later changes to them raise no PropertyChanged.
            Attr1Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute01Label;
            Attr2Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute02Label;
            Attr3Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute03Label;
            Attr4Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute04Label;
            Attr5Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute05Label;
            Attr6Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute06Label;
            Attr7Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute07Label;
            Attr8Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute08Label;
            Attr9Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute09Label;
            Attr10Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute10Label;
            Attr11Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute11label;
            Attr12Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute12Label;
            Attr13Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute13Label;
            Attr14Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute14Label;
            Attr15Label = RootEditTag.Tags.Tag.FirstOrDefault().attribute15Label;

            Cat1Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat1Label;
            Cat2Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat2Label;
            Cat3Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat3Label;
            Cat4Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat4Label;
            Cat5Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat5Label;
            Cat6Label = RootEditTag.Tags.Tag.FirstOrDefault().tagCat6Label;

            Attribute01Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute01Type;
            Attribute02Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute02Type;
            Attribute03Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute03Type;
            Attribute04Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute04Type;
            Attribute05Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute05Type;
            Attribute06Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute06Type;
            Attribute07Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute07Type;
            Attribute08Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute08Type;
            Attribute09Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute09Type;
            Attribute10Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute10Type;
            Attribute11Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute11Type;
            Attribute12Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute12Type;
            Attribute13Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute13Type;
            Attribute14Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute14Type;
            Attribute15Type = RootEditTag.Tags.Tag.FirstOrDefault().attribute15Type;

            TagCat1Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat1Type;
            TagCat2Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat2Type;
            TagCat3Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat3Type;
            TagCat4Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat4Type;
            TagCat5Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat5Type;
            TagCat6Type = RootEditTag.Tags.Tag.FirstOrDefault().tagCat6Type;

            PiecesUnit = RootEditTag.Tags.Tag.FirstOrDefault().piecesUnit;
            Quantity = RootEditTag.Tags.Tag.FirstOrDefault().quantity;
            QuantityUnit = RootEditTag.Tags.Tag.FirstOrDefault().quantityUnit;
            WeightQuantity = RootEditTag.Tags.Tag.FirstOrDefault().weightQuantity;
            WeightUnit = RootEditTag.Tags.Tag.FirstOrDefault().weightUnit;
            Shrinkage = RootEditTag.Tags.Tag.FirstOrDefault().shrinkage;
            ShrinkageUpd = RootEditTag.Tags.Tag.FirstOrDefault().shrinkageUpd;
            DtlGrade = RootEditTag.Tags.Tag.FirstOrDefault().dtlGrade;
            DtlWidth = RootEditTag.Tags.Tag.FirstOrDefault().dtlWidth;
            DtlLength = RootEditTag.Tags.Tag.FirstOrDefault().dtlLength;
            DtlDecLength = RootEditTag.Tags.Tag.FirstOrDefault().dtlDecLength;
            DtlSize = RootEditTag.Tags.Tag.FirstOrDefault().dtlSize;
            SizeLabel = RootEditTag.Tags.Tag.FirstOrDefault().sizeLabel;
            // UseGrid keeps the first tag's flag, but GetDetails reads useGrid from RootEditTag
            // again rather than from this property.
            UseGrid = RootEditTag.Tags.Tag.FirstOrDefault().useGrid;
            QtyUpdMethod = RootEditTag.Tags.Tag.FirstOrDefault().qtyUpdMethod;
            DtlUpdMethod = RootEditTag.Tags.Tag.FirstOrDefault().dtlUpdMethod;
            Vendor = RootEditTag.Tags.Tag.FirstOrDefault().vendor;
            ShipFrom = RootEditTag.Tags.Tag.FirstOrDefault().shipFrom;
            AgedDate = RootEditTag.Tags.Tag.FirstOrDefault().agedDate;
            Mark = RootEditTag.Tags.Tag.FirstOrDefault().mark;
            // The quantity is formatted with three decimals in the current culture, e.g. 12.5
            // becomes "12.500", or "12,500" where the comma is the decimal separator.
            PctQuantity = RootEditTag.Tags.Tag.FirstOrDefault().quantity.ToString("0.000");
        }

        /// <summary>
        /// Url that gets the tag information by tagnumber. This information can be getting editable for operative changes.
        /// </summary>
        /// <returns>The tags info async.</returns>
        public Task<RootTagEdit> GetTagsInfo()
        {
            return Task.Run(async () =>
            {
                var analysisTags = new RootTagEdit();

                // The using block disposes the request once the response has been read, and also
                // when GetAsync throws.
                using (var httpPost = new HttpRequest(Uri, null))
                {
                    analysisTags = await httpPost.GetAsync<RootTagEdit>();
                }

                return analysisTags;
            });
        }

        /// <summary>
        /// Gets the total for details.
        /// </summary>
        public void GetTotal()
        {
            var totals = new GridSplittingTotals();
            totals.GetTotal(this);
        }

        /// <summary>
        /// Parses SplitValue and CurrentDetail.origQty as decimals in the current culture, so both
        /// must hold numeric text. Null throws ArgumentNullException and non-numeric text throws
        /// FormatException. CurrentDetail must be set before this call.
        /// </summary>
        public void UpdateButtonEnabledState()
        {
            decimal splitValue = decimal.Parse(SplitValue);
            decimal maxValue = decimal.Parse(CurrentDetail.origQty);

            // Decrease is allowed from 1 upward and increase only up to one below the original
            // quantity. With origQty "10": SplitValue "0" gives decrease off and increase on, "9"
            // gives both on, and "9.5" gives decrease on and increase off.
            IsEnabledDecreaseButton = splitValue >= 1;
            IsEnabledIncreaseButton = splitValue <= (maxValue - 1);
        }

        public object GetTotalFromModel(ObservableCollection<TagDetail> splitDetails)
        {
            var totalDetail = new GridSplittingTotals();

            foreach (var item in splitDetails)
            {
                // Each branch multiplies the per-piece volume (pcsNomVol) and per-piece length
                // (linealQty) by the working count (updateQty) and by the original count
                // (origQty). A row with pcsNomVol "2.5", linealQty "12", origQty "6" and updateQty
                // "4" adds 10 to WorkingVolume, 15 to OriginalVolume, 48 to WorkingLength and 72
                // to OriginalLength.
                if (IsCastForPCS)
                {
                    // An empty per-piece value counts as 0, so a row without volume or length adds
                    // nothing to those sums but still counts toward the quantities.
                    totalDetail.WorkingVolume +=
                        Convert.ToDouble(item.pcsNomVol == string.Empty ? "0" : item.pcsNomVol) *
                        Convert.ToDouble(item.updateQty.Trim());
                    totalDetail.OriginalVolume +=
                        Convert.ToDouble(item.pcsNomVol == string.Empty ? "0" : item.pcsNomVol) *
                        Convert.ToDouble(item.origQty.Trim());
                    totalDetail.WorkingLength +=
                        Convert.ToDouble(item.linealQty == string.Empty ? "0" : item.linealQty) *
                        Convert.ToDouble(item.updateQty.Trim());
                    totalDetail.OriginalLength +=
                        Convert.ToDouble(item.linealQty == string.Empty ? "0" : item.linealQty) *
                        Convert.ToDouble(item.origQty.Trim());
                }
                else
                {
                    totalDetail.WorkingVolume +=
                        Convert.ToDouble(item.pcsNomVol == string.Empty ? "0" : item.pcsNomVol) *
                        Convert.ToDouble(item.updateQty.Trim());
                    totalDetail.OriginalVolume +=
                        Convert.ToDouble(item.pcsNomVol == string.Empty ? "0" : item.pcsNomVol) *
                        Convert.ToDouble(item.origQty.Trim());
                    totalDetail.WorkingLength +=
                        Convert.ToDouble(item.linealQty == string.Empty ? "0" : item.linealQty) *
                        Convert.ToDouble(item.updateQty.Trim());
                    totalDetail.OriginalLength +=
                        Convert.ToDouble(item.linealQty == string.Empty ? "0" : item.linealQty) *
                        Convert.ToDouble(item.origQty.Trim());
                }
                // Quantities are summed for every row whatever IsCastForPCS holds; the example row
                // adds 6 to OriginalQuantity and 4 to WorkingQuantity.
                totalDetail.OriginalQuantity +=
                    Convert.ToDouble(item.origQty);
                totalDetail.WorkingQuantity +=
                    Convert.ToDouble(item.updateQty);
            }
            return totalDetail;
        }

        /// <summary>
        /// Replaces Details with the split model's rows only when the first tag uses the grid and
        /// the split response has a detail list. Otherwise the existing Details, possibly null, is
        /// kept. The label pass then runs over whatever Details holds.
        /// </summary>
        public void GetDetails(GetTagSplitWithDetailsViewModel splitDetailsModel)
        {
            if (RootEditTag.Tags.Tag.FirstOrDefault().useGrid)
            {
                if (splitDetailsModel.RootTagSplitWithDetails.TagSplit?.TagDetail != null)
                {
                    // The rows go into a new collection, which differs from the old reference and
                    // so raises PropertyChanged for Details. The TagDetail objects themselves are
                    // shared with the split model, so label changes below are visible through it
                    // too.
                    Details = new ObservableCollection<TagDetail>(splitDetailsModel.RootTagSplitWithDetails.TagSplit.TagDetail);
                }
            }
            // Falling back to an empty sequence lets a null Details skip the loop instead of
            // throwing.
            foreach (var item in Details ?? Enumerable.Empty<TagDetail>())
            {
                // Only the exact product type "HW" gets the width label. Every other value,
                // including null after a failed load, gets "Size:".
                if (ProductType == "HW")
                {
                    item.LabelName = "Width:";
                }
                else
                {
                    item.LabelName = "Size:";
                }
            }
        }

        /// <summary>
        /// Gets or sets the root edit tag.
        /// </summary>
        /// <value>The root edit tag.</value>
        public RootTagEdit RootEditTag { get; set; }

        public double AttributesKey { get; set; }

        #region GridDefinitions

        /// <summary>
        /// Attr1Value through Attr15Value share one pattern: the setter stores the value and raises
        /// PropertyChanged under the literal name only when it differs by string equality, so
        /// assigning the same text twice notifies once.
        /// </summary>
        public string Attr1Value
        {
            get { return attr1value; }
            set
            {
                if (attr1value != value)
                {
                    attr1value = value;
                    OnPropertyChanged("Attr1Value");
                }
            }
        }

        public string Attr2Value
        {
            get { return attr2value; }
            set
            {
                if (attr2value != value)
                {
                    attr2value = value;
                    OnPropertyChanged("Attr2Value");
                }
            }
        }

        public string Attr3Value
        {
            get { return attr3value; }
            set
            {
                if (attr3value != value)
                {
                    attr3value = value;
                    OnPropertyChanged("Attr3Value");
                }
            }
        }

        public string Attr4Value
        {
            get { return attr4value; }
            set
            {
                if (attr4value != value)
                {
                    attr4value = value;
                    OnPropertyChanged("Attr4Value");
                }
            }
        }

        public string Attr5Value
        {
            get { return attr5value; }
            set
            {
                if (attr5value != value)
                {
                    attr5value = value;
                    OnPropertyChanged("Attr5Value");
                }
            }
        }

        public string Attr6Value
        {
            get { return attr6value; }
            set
            {
                if (attr6value != value)
                {
                    attr6value = value;
                    OnPropertyChanged("Attr6Value");
                }
            }
        }

        public string Attr7Value
        {
            get { return attr7value; }
            set
            {
                if (attr7value != value)
                {
                    attr7value = value;
                    OnPropertyChanged("Attr7Value");
                }
            }
        }

        public string Attr8Value
        {
            get { return attr8value; }
            set
            {
                if (attr8value != value)
                {
                    attr8value = value;
                    OnPropertyChanged("Attr8Value");
                }
            }
        }

        public string Attr9Value
        {
            get { return attr9value; }
            set
            {
                if (attr9value != value)
                {
                    attr9value = value;
                    OnPropertyChanged("Attr9Value");
                }
            }
        }

        public string Attr10Value
        {
            get { return attr10value; }
            set
            {
                if (attr10value != value)
                {
                    attr10value = value;
                    OnPropertyChanged("Attr10Value");
                }
            }
        }

        public string Attr11Value
        {
            get { return attr11value; }
            set
            {
                if (attr11value != value)
                {
                    attr11value = value;
                    OnPropertyChanged("Attr11Value");
                }
            }
        }

        public string Attr12Value
        {
            get { return attr12value; }
            set
            {
                if (attr12value != value)
                {
                    attr12value = value;
                    OnPropertyChanged("Attr12Value");
                }
            }
        }

        public string Attr13Value
        {
            get { return attr13value; }
            set
            {
                if (attr13value != value)
                {
                    attr13value = value;
                    OnPropertyChanged("Attr13Value");
                }
            }
        }

        public string Attr14Value
        {
            get { return attr14value; }
            set
            {
                if (attr14value != value)
                {
                    attr14value = value;
                    OnPropertyChanged("Attr14Value");
                }
            }
        }

        public string Attr15Value
        {
            get { return attr15value; }
            set
            {
                if (attr15value != value)
                {
                    attr15value = value;
                    OnPropertyChanged("Attr15Value");
                }
            }
        }

        /// <summary>
        /// Label properties have no notification, so a binding shows the text present when it first
        /// reads them.
        /// </summary>
        public string Attr1Label { get; set; }

        public string Attr2Label { get; set; }

        public string Attr3Label { get; set; }

        public string Attr4Label { get; set; }

        public string Attr5Label { get; set; }

        public string Attr6Label { get; set; }

        public string Attr7Label { get; set; }

        public string Attr8Label { get; set; }

        public string Attr9Label { get; set; }

        public string Attr10Label { get; set; }

        public string Attr11Label { get; set; }

        public string Attr12Label { get; set; }

        public string Attr13Label { get; set; }

        public string Attr14Label { get; set; }

        public string Attr15Label { get; set; }

        /// <summary>
        /// Cat1Value to Cat6Value follow the same notify-on-change pattern; the constructor stores
        /// an empty string for missing categories.
        /// </summary>
        public string Cat1Value
        {
            get { return cat1value; }
            set
            {
                if (cat1value != value)
                {
                    cat1value = value;
                    OnPropertyChanged("Cat1Value");
                }
            }
        }

        public string Cat2Value
        {
            get { return cat2value; }
            set
            {
                if (cat2value != value)
                {
                    cat2value = value;
                    OnPropertyChanged("Cat2Value");
                }
            }
        }

        public string Cat3Value
        {
            get { return cat3value; }
            set
            {
                if (cat3value != value)
                {
                    cat3value = value;
                    OnPropertyChanged("Cat3Value");
                }
            }
        }

        public string Cat4Value
        {
            get { return cat4value; }
            set
            {
                if (cat4value != value)
                {
                    cat4value = value;
                    OnPropertyChanged("Cat4Value");
                }
            }
        }

        public string Cat5Value
        {
            get { return cat5value; }
            set
            {
                if (cat5value != value)
                {
                    cat5value = value;
                    OnPropertyChanged("Cat5Value");
                }
            }
        }

        public string Cat6Value
        {
            get { return cat6value; }
            set
            {
                if (cat6value != value)
                {
                    cat6value = value;
                    OnPropertyChanged("Cat6Value");
                }
            }
        }

        public string Cat1Label { get; set; }

        public string Cat2Label { get; set; }

        public string Cat3Label { get; set; }

        public string Cat4Label { get; set; }

        public string Cat5Label { get; set; }

        public string Cat6Label { get; set; }

        /// <summary>
        /// Set from the constructor argument before the tag request is made.
        /// </summary>
        [QueryString("tagnum")]
        public string TagNumber
        {
            get { return tagnum; }
            set
            {
                if (tagnum != value)
                {
                    tagnum = value;
                    OnPropertyChanged("TagNumber");
                }
            }
        }

        public string TagType
        {
            get { return tagtype; }
            set
            {
                if (tagtype != value)
                {
                    tagtype = value;
                    OnPropertyChanged("TagType");
                }
            }
        }

        /// <summary>
        /// ProductType drives IsVisibleProductQty in the constructor and the per-row label in
        /// GetDetails. Changing it later notifies bindings but reruns neither.
        /// </summary>
        public string ProductType
        {
            get { return prodtype; }
            set
            {
                if (prodtype != value)
                {
                    prodtype = value;
                    OnPropertyChanged("ProductType");
                }
            }
        }

        public string Product
        {
            get { return product; }
            set
            {
                if (product != value)
                {
                    product = value;
                    OnPropertyChanged("Product");
                }
            }
        }

        /// <summary>
        /// Pieces is a double, and the inequality check compares exact double values.
        /// </summary>
        public double Pieces
        {
            get { return pieces; }
            set
            {
                if (pieces != value)
                {
                    pieces = value;
                    OnPropertyChanged("Pieces");
                }
            }
        }

        /// <summary>
        /// Set only when the response carries errors; on a successful load it stays null.
        /// </summary>
        public string RootMessage { get; set; }

        public string PiecesUnit { get; set; }

        public double Quantity { get; set; }

        public string QuantityUnit { get; set; }

        public double WeightQuantity { get; set; }

        public string WeightUnit { get; set; }

        public double Shrinkage { get; set; }

        public bool ShrinkageUpd { get; set; }

        public bool DtlGrade { get; set; }

        public bool DtlWidth { get; set; }

        public bool DtlLength { get; set; }

        public bool DtlDecLength { get; set; }

        public bool DtlSize { get; set; }

        public string SizeLabel { get; set; }

        public bool UseGrid { get; set; }

        public string QtyUpdMethod { get; set; }

        public string DtlUpdMethod { get; set; }

        public string Vendor { get; set; }

        public string ShipFrom { get; set; }

        public string AgedDate { get; set; }

        public string Mark { get; set; }

        public string Attribute01Type { get; set; }

        public string Attribute02Type { get; set; }

        public string Attribute03Type { get; set; }

        public string Attribute04Type { get; set; }

        public string Attribute05Type { get; set; }

        public string Attribute06Type { get; set; }

        public string Attribute07Type { get; set; }

        public string Attribute08Type { get; set; }

        public string Attribute09Type { get; set; }

        public string Attribute10Type { get; set; }

        public string Attribute11Type { get; set; }

        public string Attribute12Type { get; set; }

        public string Attribute13Type { get; set; }

        public string Attribute14Type { get; set; }

        public string Attribute15Type { get; set; }

        public string TagCat1Type { get; set; }

        public string TagCat2Type { get; set; }

        public string TagCat3Type { get; set; }

        public string TagCat4Type { get; set; }

        public string TagCat5Type { get; set; }

        public string TagCat6Type { get; set; }

        /// <summary>
        /// The layout flags below raise no PropertyChanged, so a change made after the view has
        /// read them is not shown.
        /// </summary>
        public bool IsEditDetailsVisible { get; set; }

        /// <summary>
        /// Detailed or NonDetail, chosen by the constructor's detail-row and useGrid check.
        /// </summary>
        public QueryTagSplitOptions.TagSplitOptions SplitOption { get; set; }

        public bool IsVisibleNoDetailsGrid { get; set; }

        public bool IsVisibleDetailsGrid { get; set; }

        public bool IsVisibleCboTagType { get; set; }

        public bool IsVisibleTagTypeLabel { get; set; }

        public bool IsVisibleScanEntries { get; set; }

        public bool IsVisibleButtons { get; set; }

        public bool IsVisibleSplitButton { get; set; }

        public bool IsVisibleTagTypeValue { get; set; }

        /// <summary>
        /// Backing fields for the notifying properties; each setter compares against its field
        /// before assigning and notifying.
        /// </summary>
        private double pieces;
        private string attr1value;
        private string attr2value;
        private string attr3value;
        private string attr4value;
        private string attr5value;
        private string attr6value;
        private string attr7value;
        private string attr8value;
        private string attr9value;
        private string attr10value;
        private string attr11value;
        private string attr12value;
        private string attr13value;
        private string attr14value;
        private string attr15value;
        private string cat1value;
        private string cat2value;
        private string cat3value;
        private string cat4value;
        private string cat5value;
        private string cat6value;
        private string tagnum;
        private string tagtype;
        private string prodtype;
        private string product;
        private string widthscanvalue;
        private string lengthscanvalue;
        private string gradescanvalue;
        private string splitvalue;
        private string origcount;
        private string origvol;
        private string origlineal;
        private string wrkcount;
        private string wrkvol;
        private string wrklineal;
        private string labelunits;

        public string WidthScanValue
        {
            get { return widthscanvalue; }
            set
            {
                if (widthscanvalue != value)
                {
                    widthscanvalue = value;
                    OnPropertyChanged("WidthScanValue");
                }
            }
        }

        public string LengthScanValue
        {
            get { return lengthscanvalue; }
            set
            {
                if (lengthscanvalue != value)
                {
                    lengthscanvalue = value;
                    OnPropertyChanged("LengthScanValue");
                }
            }
        }

        public string GradeScanValue
        {
            get { return gradescanvalue; }
            set
            {
                if (gradescanvalue != value)
                {
                    gradescanvalue = value;
                    OnPropertyChanged("GradeScanValue");
                }
            }
        }

        /// <summary>
        /// SplitValue is held as text and parsed as a decimal by UpdateButtonEnabledState. This
        /// setter does not re-evaluate the button states, so that method has to be called after a
        /// change.
        /// </summary>
        public string SplitValue
        {
            get { return splitvalue; }
            set
            {
                if (splitvalue != value)
                {
                    splitvalue = value;
                    OnPropertyChanged("SplitValue");
                }
            }
        }

        /// <summary>
        /// The original and working totals are kept as text. No method in this class assigns them
        /// directly; GetTotal hands the instance to GridSplittingTotals.
        /// </summary>
        public string OriginalCount
        {
            get { return origcount; }
            set
            {
                if (origcount != value)
                {
                    origcount = value;
                    OnPropertyChanged("OriginalCount");
                }
            }
        }

        public string OriginalVol
        {
            get { return origvol; }
            set
            {
                if (origvol != value)
                {
                    origvol = value;
                    OnPropertyChanged("OriginalVol");
                }
            }
        }

        /// <summary>
        /// The notification name "OriginaLineal" matches the property's spelling. Renaming one
        /// without the other stops bindings from updating.
        /// </summary>
        public string OriginaLineal
        {
            get { return origlineal; }
            set
            {
                if (origlineal != value)
                {
                    origlineal = value;
                    OnPropertyChanged("OriginaLineal");
                }
            }
        }

        public string WrkCount
        {
            get { return wrkcount; }
            set
            {
                if (wrkcount != value)
                {
                    wrkcount = value;
                    OnPropertyChanged("WrkCount");
                }
            }
        }

        public string WrkVol
        {
            get { return wrkvol; }
            set
            {
                if (wrkvol != value)
                {
                    wrkvol = value;
                    OnPropertyChanged("WrkVol");
                }
            }
        }

        public string WrkLineal
        {
            get { return wrklineal; }
            set
            {
                if (wrklineal != value)
                {
                    wrklineal = value;
                    OnPropertyChanged("WrkLineal");
                }
            }
        }

        /// <summary>
        /// Filled from piecesUnit in the constructor and raises PropertyChanged when changed.
        /// </summary>
        public string LabelUnits
        {
            get { return labelunits; }
            set
            {
                if (labelunits != value)
                {
                    labelunits = value;
                    OnPropertyChanged("LabelUnits");
                }
            }
        }

        private ObservableCollection<TagDetail> details;
        /// <summary>
        /// Details can be null until GetDetails assigns it. GetTotalFromModel takes its rows as an
        /// argument and does not read this property.
        /// </summary>
        public ObservableCollection<TagDetail> Details
        {
            get
            {
                return details;
            }
            set
            {
                if (details != value)
                {
                    details = value;
                    OnPropertyChanged(nameof(Details));
                }
            }
        }

        public string Title { get; set; }

        /// <summary>
        /// Selects the branch in GetTotalFromModel; no method in this class sets it.
        /// </summary>
        public bool IsCastForPCS { get; set; }

        public bool IsLumberType { get; set; }

        public string DisburseText { get; set; }

        /// <summary>
        /// UpdateButtonEnabledState reads origQty from it.
        /// </summary>
        public TagDetail CurrentDetail { get; set; }

        public GetTagSplitWithDetailsViewModel TagSplitWithDetailsModel { get; set; }

        public GetTagSplitNoDetailsViewModel TagSplitNoDetailsModel { get; set; }

        public bool IsPostDisburse { get; set; }

        /// <summary>
        /// False in the detailed layout and true in the non-detailed one.
        /// </summary>
        public bool IsEnabledSplitValue { get; set; }

        /// <summary>
        /// Turned on only for product type "FL".
        /// </summary>
        public bool IsVisibleProductQty { get; set; }

        public string PctQuantity { get; set; }

        public bool IsVisibleLumberType { get; set; }

        public bool IsVisibleVolumeType { get; set; }

        public bool IsVisibleScanEntriesSection { get; set; }

        public bool HasEditedDetails { get; set; }

        private bool isenableddecreasebutton;
        /// <summary>
        /// Both button flags notify on change, so a view updates when UpdateButtonEnabledState
        /// flips them.
        /// </summary>
        public bool IsEnabledDecreaseButton
        {
            get
            {
                return isenableddecreasebutton;
            }
            set
            {
                if (isenableddecreasebutton != value)
                {
                    isenableddecreasebutton = value;
                    OnPropertyChanged(nameof(IsEnabledDecreaseButton));
                }
            }
        }

        private bool isenabledincreasebutton;
        public bool IsEnabledIncreaseButton
        {
            get
            {
                return isenabledincreasebutton;
            }
            set
            {
                if (isenabledincreasebutton != value)
                {
                    isenabledincreasebutton = value;
                    OnPropertyChanged(nameof(IsEnabledIncreaseButton));
                }
            }
        }

        private string width;

        /// <summary>
        /// Width, Length, Grade, Count, Max and OriginalPcs are text properties that use nameof for
        /// notification, so renaming a property keeps the event name in step.
        /// </summary>
        public string Width
        {
            get
            {
                return width;
            }
            set
            {
                if (width != value)
                {
                    width = value;
                    OnPropertyChanged(nameof(Width));
                }
            }
        }
        private string length;

        public string Length
        {
            get
            {
                return length;
            }
            set
            {
                if (length != value)
                {
                    length = value;
                    OnPropertyChanged(nameof(Length));
                }
            }
        }

        private string grade;

        public string Grade
        {
            get
            {
                return grade;
            }
            set
            {
                if (grade != value)
                {
                    grade = value;
                    OnPropertyChanged(nameof(Grade));
                }
            }
        }

        private string count;

        public string Count
        {
            get
            {
                return count;
            }
            set
            {
                if (count != value)
                {
                    count = value;
                    OnPropertyChanged(nameof(Count));
                }
            }
        }

        private string max;

        public string Max
        {
            get
            {
                return max;
            }
            set
            {
                if (max != value)
                {
                    max = value;
                    OnPropertyChanged(nameof(Max));
                }
            }
        }

        private string origpcs;

        public string OriginalPcs
        {
            get
            {
                return origpcs;
            }
            set
            {
                if (origpcs != value)
                {
                    origpcs = value;
                    OnPropertyChanged(nameof(OriginalPcs));
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Raised by OnPropertyChanged for the notifying properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call lets setters run with no subscribers, as in the constructor
        /// before a view is attached. The name passed in must match the property exactly for
        /// bindings to react.
        /// </summary>
        protected virtual void OnPropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
