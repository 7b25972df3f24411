/*
 * Fetches the tag printers for a location and can hold back a failed request's error handling for
 * a later call. The constructor stores the ignore flag, location and tag number, then blocks on
 * GetTagsPrinter. That method builds a TagPrinterHttpRequest with the flag and, after the
 * response, copies the request's ErrorDelegate onto this view model.
 */
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.TagPrinter;
using System;
using System.Threading.Tasks;
using System.ComponentModel;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    [Url("web/v1/Inventory/LocTagPrinters")]
    public class QueryTagPrinterViewModel : BaseViewModel, INotifyPropertyChanged
    {
        bool ignoreErrors;
        public event PropertyChangedEventHandler PropertyChanged;
        public RootTagPrinter RootTagPrinter { get; set; }
        /// <summary>
        /// Private, but marked as the "loc" query-string value; the constructor sets it before the
        /// request starts.
        /// </summary>
        [QueryString("loc")]
        private string Loc { get; set; }
        public string TagNumber { get; set; }

        internal Action ErrorDelegate { get; set; }

        public QueryTagPrinterViewModel(string TagNumber, string loc, Action errorAction, bool ignoreErrors = false)
        {
            this.ignoreErrors = ignoreErrors;
            Loc = loc;
            this.TagNumber = TagNumber;
            RootTagPrinter = GetTagsPrinter().Result;
        }

        private class TagPrinterHttpRequest: HttpRequest
        {
            bool ignoreErrors;
            public TagPrinterHttpRequest(Uri uri, bool ignoreErrors) : base(uri)
            {
                this.ignoreErrors = ignoreErrors;
            }

            /// <summary>
            /// Without ignoreErrors the base handling runs at once. In both cases a delegate that
            /// repeats it is stored, so invoking ErrorDelegate when errors were not ignored runs
            /// the handling a second time.
            /// </summary>
            protected override void GetError<TResult>(TResult serializeValue)
            {
                if(!ignoreErrors)
                {
                    base.GetError(serializeValue);
                }
                ErrorDelegate = () => base.GetError(serializeValue);
            }

            internal Action ErrorDelegate { get; set; }
        }

        public Task<RootTagPrinter> GetTagsPrinter()
        {
            return Task.Run(async () =>
            {
                var serializeValue = new RootTagPrinter();
                using (var request = new TagPrinterHttpRequest(Uri, ignoreErrors))
                {
                    serializeValue = await request.GetAsync<RootTagPrinter>();
                    // Stays null unless GetError ran on this request.
                    ErrorDelegate = request.ErrorDelegate;
                }
                return serializeValue;
            });
        }

        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
