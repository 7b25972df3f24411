/*
 * Backs a page for editing the detail lines of one tag. The constructor copies the given details
 * into an observable list, derives each line's display quantity from volume or pieces depending on
 * the tag type, then rebuilds the main edit model's detail list from new copies of those lines.
 * The text-field properties hold the values being edited, and SaveValues writes them back into the
 * line at a chosen index. SaveValues changes only the lines in TagsDetailList, not the copies
 * already placed in the main model.
 */
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class QueryEditDetailsPageViewModel : INotifyPropertyChanged
    {
        #region InterFace
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        #endregion
        #region TextFields
        private string length;
        /// <summary>
        /// Each setter in this region compares by string value and notifies only on a change, so
        /// assigning the same text again raises no PropertyChanged.
        /// </summary>
        public string Length
        {
            get { return this.length; }
            set
            {
                if (this.length != value)
                {
                    this.length = value;

                    this.OnPropertyChanged("Length");
                }
            }
        }
        private string grade;
        public string Grade
        {
            get { return this.grade; }
            set
            {
                if (this.grade != value)
                {
                    this.grade = value;

                    this.OnPropertyChanged("Grade");
                }
            }
        }

        private string pieces;
        public string Pieces
        {
            get { return this.pieces; }
            set
            {
                if (this.pieces != value)
                {
                    this.pieces = value;

                    this.OnPropertyChanged("Pieces");
                }
            }
        }

        private string finalqty;
        public string FinalQty
        {
            get { return this.finalqty; }
            set
            {
                if (this.finalqty != value)
                {
                    this.finalqty = value;

                    this.OnPropertyChanged("FinalQty");
                }
            }
        }

        private string widthqty;
        public string WidthQty
        {
            get { return this.widthqty; }
            set
            {
                if (this.widthqty != value)
                {
                    this.widthqty = value;

                    this.OnPropertyChanged("WidthQty");
                }
            }
        }
        private string width;
        public string Width
        {
            get { return this.width; }
            set
            {
                if (this.width != value)
                {
                    this.width = value;

                    this.OnPropertyChanged("Width");
                }
            }
        }
        #endregion

        #region Labels
        /// <summary>
        /// The constructor sets these. As plain auto-properties they raise no change notification,
        /// so later assignments do not reach a bound view.
        /// </summary>
        public string PcsSizeLabel { get; set; }
        public string Title { get; set; }
        public bool IsVisibleLabelsVolume { get; set; }
        public bool IsVisibleLabelsLumber { get; set; }
        public bool IsVisibleWidth { get; set; }
        public bool IsVisibleLabLumbRAttr { get; set; }

        #endregion
        #region eventTrigger
        public event EventHandler RefreshValues;
        #endregion
        private ObservableCollection<Detail> tagslist;
        public ObservableCollection<Detail> TagsDetailList
        {
            get
            {
                return this.tagslist;
            }

            set
            {
                if (this.tagslist != value)
                {
                    this.tagslist = value;
                    this.OnPropertyChanged("TagsDetailList");
                }
            }
        }
        public bool HasEditedDetails { get; set; }
        public string TypeVal { get; set; }
        public string UnitField { get; set; }
        private bool EnabledTagType;
        public QueryEditDetailsPageViewModel(List<Detail> detail, string type, QueryTagEditViewModel mainModel, bool enabledTagType)
        {
            Title = "Edit Tag Detail";
            TypeVal = type;
            this.EnabledTagType = enabledTagType;
            // HWVOLUME tags are edited by volume. Every other type is edited by pieces, labelled
            // "Size" when the main model's first attribute is R or RL and "Width" otherwise.
            // IsVisibleLabelsVolume is only set on the volume branch, so it keeps its default
            // false elsewhere.
            if (this.TypeVal == "HWVOLUME")
            {
                this.UnitField = "Vol";
                this.PcsSizeLabel = "Width";
                IsVisibleLabelsVolume = true;
                IsVisibleLabelsLumber = false;
                IsVisibleLabLumbRAttr = false;
            }
            else
            {
                this.UnitField = "Pcs";
                if(mainModel.Attr1Value == "R" || mainModel.Attr1Value == "RL")
                {
                    this.PcsSizeLabel = "Size";
                }
                else
                {
                    this.PcsSizeLabel = "Width";
                }
                IsVisibleLabelsLumber = true;
                IsVisibleLabLumbRAttr = false;
            }
            // The new collection holds the same Detail references as the passed list, so the edits
            // below also show through the caller's list.
            this.TagsDetailList = new ObservableCollection<Detail>(detail);
            foreach (Detail tag in this.TagsDetailList)
            {
                // IsVisibleWidth is assigned per line but depends only on TypeVal, so every line
                // sets the same value; with an empty list it keeps its default false.
                if (TypeVal == "HWVOLUME")
                {
                    // Volume is shown with three decimals, for example 12.5 becomes "12.500";
                    // pieces use the default formatting.
                    tag.FinalQty = tag.volume.ToString("0.000");
                    tag.WidthQty = string.Empty;
                    IsVisibleWidth = false;
                }
                else
                {
                    tag.FinalQty = tag.pieces.ToString();
                    tag.WidthQty = tag.pcsSize;
                    IsVisibleWidth = true;
                }
                // Only an exact "R" is copied onto the line; "RL" changes the label above but
                // leaves Attribute as it was.
                if (mainModel.Attr1Value == "R")
                {
                    tag.Attribute = mainModel.Attr1Value;
                }
            }

            #region updateItems
            // If RootEditTag or Tags is null, the clear is skipped, and so is every add below.
            // When Tags exists, its Detail list must be non-null.
            mainModel.RootEditTag?.Tags?.Detail.Clear();
            foreach (Detail det in TagsDetailList)
            {
                #region updatePostItems
                // New Detail objects are built field by field, so later edits to TagsDetailList
                // lines do not alter these copies.
                mainModel.RootEditTag?.Tags?.Detail.Add(
                    new Detail()
                    {
                        tagNum = det.tagNum,
                        product = det.product,
                        pcsWidth = det.pcsWidth,
                        pcsLength = det.pcsLength,
                        decLength = det.decLength,
                        pcsSize = det.pcsSize,
                        grade = det.grade,
                        volume = det.volume,
                        pieces = det.pieces,
                        weightQuantity = det.weightQuantity,
                        weightUnit = det.weightUnit,
                        FinalQty = det.FinalQty,
                        WidthQty = det.WidthQty,
                        Attribute = det.Attribute
                    });
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// SelectedIndex must be a valid index into TagsDetailList, or the indexer throws. When
        /// FinalQty does not parse as a number, the method returns with nothing saved.
        /// </summary>
        public void SaveValues(int SelectedIndex)
        {
            double qty;
            if (!double.TryParse(FinalQty, out qty))
            {
                return;
            }
            // The typed text is kept as entered, while its parsed value goes to volume or pieces.
            // For example, "3.5" on a non-volume tag stores pieces 3.5 and copies Width into
            // pcsSize.
            this.TagsDetailList[SelectedIndex].FinalQty = FinalQty;
            this.TagsDetailList[SelectedIndex].pcsLength = Length;
            this.TagsDetailList[SelectedIndex].grade = Grade;
            if (TypeVal == "HWVOLUME")
            {
                this.TagsDetailList[SelectedIndex].volume = qty;
            }
            else
            {
                this.TagsDetailList[SelectedIndex].pieces = qty;
                this.TagsDetailList[SelectedIndex].pcsSize = Width;
            }
        }
    }
}
