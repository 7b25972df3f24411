/*
 * Drives a consumption screen for one work order. InsertTag submits TagNum through
 * ConsumptionInsertTagViewModel, turns the reply's messages into display rows in List, then
 * refreshes the count with GetTagCount. GetTagCount makes a blocking GET and sets TagCount and
 * Show, or RootMessage on error. The result of an insert is reported through ResultOK, Message and
 * Show. Only TagNum, TagCount and Show raise PropertyChanged, so List, Message and ResultOK have
 * to be read again after each call.
 */
#region USINGS

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Xamarin.Forms;

#endregion

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/WorkOrders/Consumption/MobileTagsCount")]
    public class ConsumptionEnterTagViewModel : BaseViewModel, INotifyPropertyChanged
    {
        #region PROPERTIES

        public string WOValue { get; set; }
        public List<Message> Messages { get; set; }
        public RootConsumptionEnterTag RootConsumptionEntertag { get; set; }
        public ObservableCollection<object> List { get; set; }

        /// <summary>
        /// Passed to ConsumptionInsertTagViewModel as the work order on every insert, so it must be
        /// set before InsertTag runs.
        /// </summary>
        [QueryString("rwonum")] public int WOnum { get; set; }

        private string tagnum;

        public string TagNum
        {
            get { return tagnum; }
            set
            {
                if (tagnum != value)
                {
                    tagnum = value;
                    this.OnPropertyChanged("TagNum");
                }
            }
        }

        private int tagCount;

        public int TagCount
        {
            get { return tagCount; }
            set
            {
                if (tagCount != value)
                {
                    tagCount = value;
                    this.OnPropertyChanged("TagCount");
                }
            }
        }

        public string Title { get; set; }

        public RootTagCount RootTagCount { get; set; }

        private bool show;

        public bool Show
        {
            get { return show; }
            set
            {
                if (show != value)
                {
                    show = value;
                    this.OnPropertyChanged("Show");
                }
            }
        }

        public string RootMessage { get; set; }

        #endregion

        #region CONSTRUCTORS

        public ConsumptionEnterTagViewModel()
        {
            this.Title = "Consumption";
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Blocks until GetItems returns. On success it copies the count and sets Show. On error it
        /// stores only the first error message and leaves TagCount and Show as they were.
        /// </summary>
        public void GetTagCount()
        {
            this.RootTagCount = this.GetItems().Result;

            if (RootTagCount.errors.Count == 0)
            {
                TagCount = RootTagCount.TagCount;
                this.Show = true;
            }
            else
            {
                this.RootMessage = RootTagCount.errors[0]._errorMsg;
            }
        }

        /// <summary>
        /// Plain auto-properties set by InsertTag. They raise no change notification.
        /// </summary>
        public string Message { get; set; }
        public bool ResultOK { get; set; }

        /// <summary>
        /// Runs the GET on the thread pool, so the blocking .Result in GetTagCount does not wait on
        /// the caller's own context.
        /// </summary>
        private Task<RootTagCount> GetItems()
        {
            return Task.Run(async () =>
            {
                var rootNcmrTagCount = new RootTagCount();

                using (var http = new HttpRequest(Uri))
                    rootNcmrTagCount = await http.GetAsync<RootTagCount>();

                return rootNcmrTagCount;
            });
        }

        public void InsertTag()
        {
            // A null or empty TagNum does nothing at all: no request is made and no message is
            // set.
            if (!string.IsNullOrEmpty(TagNum))
            {
                try
                {
                    // The RootConsumptionEnterTag of the new instance is read right after
                    // construction, so the insert result has to be available by then.
                    ConsumptionInsertTagViewModel Insert = new ConsumptionInsertTagViewModel(this.WOnum, TagNum);
                    this.RootConsumptionEntertag = Insert.RootConsumptionEnterTag;

                    if (this.RootConsumptionEntertag.errors.Count == 0)
                    {
                        this.ResultOK = true;

                        // Any exception from here on lands in the catch below and is reported as a
                        // network problem. That includes a missing Messages list and failures
                        // inside GetTagCount.
                        this.Messages = RootConsumptionEntertag.ApiMessages.Messages;

                        this.Show = true;

                        ObservableCollection<object> resultsInfo = new ObservableCollection<object>();

                        foreach (var message in this.Messages)
                        {
                            // Only messages with seq below 4 become rows, kept in their original
                            // order; seq values 1, 2, 3, 4, 5 produce three rows.
                            if (message.seq < 4)
                            {
                                string fieldLable = message.fieldLabel;

                                if (!string.IsNullOrEmpty(message.fieldLabel))
                                {
                                    // The label "Code" is shown as "Tag #"; for example, label
                                    // "Code" with value "T1" gives the row "Tag #: T1".
                                    if (fieldLable == "Code")
                                        fieldLable = "Tag #";

                                    resultsInfo.Add(new TagInfoResult
                                    {
                                        RowValue = fieldLable + ": " + message.fieldValue
                                    });
                                }
                                else
                                {
                                    // A message without a label shows its value alone.
                                    resultsInfo.Add(new TagInfoResult
                                    {
                                        RowValue = message.fieldValue
                                    });
                                }
                            }
                        }

                        // The whole collection is replaced. Because List raises no change
                        // notification, bound views must reread it.
                        this.List = resultsInfo;
                        GetTagCount();

                        // Clearing TagNum through its setter raises a change notification, so a
                        // bound entry field empties and is ready for the next tag.
                        TagNum = string.Empty;
                    }
                    else
                    {
                        // On an API error, List and TagCount keep their earlier values while Show
                        // hides the results.
                        this.Message = RootConsumptionEntertag.errors[0]._errorMsg;
                        this.Show = false;
                        this.ResultOK = false;
                    }
                }
                catch (Exception)
                {
                    // Every exception type ends up here with the same text, whatever the cause.
                    Message = "Please, verify your Network Connection.";
                    Show = false;
                    ResultOK = false;
                }
            }
        }

        #endregion

        #region NOTIFY PROPERTY CHANGED IMPLEMENTATION

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
