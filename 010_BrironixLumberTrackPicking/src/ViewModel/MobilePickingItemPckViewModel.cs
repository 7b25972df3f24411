/*
 * Gathers the outcome of a picking, substitution or unpicking request into the Title, Errors,
 * ErrorMessage and shpNumber that the page reads. The constructors send the chosen request at
 * once: the four-argument one chains to the picking constructor with either a posted pick or an
 * empty result, then runs substitution or unpicking itself. Substitute and Unpick repeat those
 * requests later on the same object, and Fill re-runs Request on the held picking view model with
 * new post data. Every path keeps only the first error message.
 */
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using System;
using System.Threading.Tasks;

namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class MobilePickingItemPckViewModel
    {
        ISession session;

        /// <summary>
        /// The latest view model of each request kind; Substitute and Unpick replace sub and del on
        /// every call, while pck stays the one given at construction.
        /// </summary>
        MobilePickingItemPickingViewModel pck;
        MobilePickingItemSubstitutionViewModel sub;
        MobilePickingItemDeleteViewModel del;
        public string shpNumber { get; set; }
        public string Title { get; set; }
        public bool Errors { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Errors and MobilePickingItem are read here without null checks, so after Request the
        /// reply must hold an errors list and, when that list is empty, a pick item.
        /// </summary>
        public async Task Fill(string postData)
        {
            await pck.Request(postData);
            if (pck.RootMobilePickingItem.errors.Count > 0)
            {
                Errors = true;
                ErrorMessage = pck.RootMobilePickingItem.errors[0]._errorMsg;
            }
            else
            {
                Errors = false;
                ErrorMessage = "";
                shpNumber = pck.RootMobilePickingItem.MobilePickingItem.shpNum.ToString();
            }
        }
        /// <summary>
        /// A null errors list makes errors?.Count &gt; 0 false and counts as success; a missing
        /// MobilePickingItem turns shpNumber into "" through the ?? fallback.
        /// </summary>
        public MobilePickingItemPckViewModel(MobilePickingItemPickingViewModel mobilePickingItemPickingViewModel)
        {
            this.pck = mobilePickingItemPickingViewModel;
            
            if (this.pck.RootMobilePickingItem.errors?.Count > 0)
            {
                Errors = true;
                ErrorMessage = this.pck.RootMobilePickingItem.errors[0]._errorMsg;
            }
            else
            {
                Errors = false;
                ErrorMessage = "";
                this.shpNumber = this.pck.RootMobilePickingItem.MobilePickingItem?.shpNum.ToString() ?? "";
            }
        }

        /// <summary>
        /// The pick request is posted only for the picking option; substitution and unpicking
        /// start from an empty pick result.
        /// </summary>
        public MobilePickingItemPckViewModel(string postData, FunctionOptions option,string shpnum,string tagnum) : this(option == FunctionOptions.Picking ? new MobilePickingItemPickingViewModel(postData) : new MobilePickingItemPickingViewModel(new Model.JSON.RootMobilePickingItem()))
        {
            App app = (App)Xamarin.Forms.Application.Current;
            session = app.Session;
            Brironix.LumberTrack.Picking.Model.JSON.RootSaveObjects.Error error = new Model.JSON.RootSaveObjects.Error();

            // Any option other than Picking or Substitution falls to the default branch and runs
            // an unpick with shpnum and tagnum.
            switch (option)
            {
                case FunctionOptions.Picking:
                    Title = "Enter the tag to be picked";
                    break;
                case FunctionOptions.Substitution:
                    Title = "Enter the tag to be substituted";
                    sub = new MobilePickingItemSubstitutionViewModel(postData);
                    // On success Errors stays false from the chained constructor, and
                    // shpNumber is the substitution's shipment number.
                    if (sub.RootMobilePickingItemSubst.errors.Count > 0)
                    {
                        Errors = true;
                        ErrorMessage = sub.RootMobilePickingItemSubst.errors[0]._errorMsg;
                    }
                    else
                    {
                        this.shpNumber = sub.RootMobilePickingItemSubst.MobilePickingItemSubstitute.shpNum.ToString();
                    }
                    break;
                case FunctionOptions.Unpicking:
                default:
                    Title = "Enter the tag to be unpicked";
                    del = new MobilePickingItemDeleteViewModel(shpnum,tagnum);
                    // A successful unpick leaves Errors false and shpNumber empty, as the chained
                    // constructor set them.
                    if (del.RootMobilePickingItem.errors.Count > 0)
                    {
                        Errors = true;
                        ErrorMessage = del.RootMobilePickingItem.errors[0]._errorMsg;
                    }
                    break;
            }
        }

        /// <summary>
        /// Errors and ErrorMessage are reset before the check so an earlier failure does not
        /// linger; on failure shpNumber keeps its previous value.
        /// </summary>
        internal void Substitute(string postData)
        {
            Title = "Enter the tag to be substituted";
            sub = new MobilePickingItemSubstitutionViewModel(postData);
            Errors = false; ErrorMessage = "";
            if (sub.RootMobilePickingItemSubst.errors.Count > 0)
            {
                Errors = true;
                ErrorMessage = sub.RootMobilePickingItemSubst.errors[0]._errorMsg;
            }
            else
            {
                this.shpNumber = sub.RootMobilePickingItemSubst.MobilePickingItemSubstitute.shpNum.ToString();
            }

        }

        /// <summary>
        /// Unlike Substitute, this leaves shpNumber untouched on both outcomes, so it still holds
        /// whatever the last pick or substitution set.
        /// </summary>
        internal void Unpick(string shpnum,string tagnum)
        {
            Title = "Enter the tag to be unpicked";
            del = new MobilePickingItemDeleteViewModel(shpnum,tagnum);
            Errors = false; ErrorMessage = "";
            if (del.RootMobilePickingItem.errors.Count > 0)
            {
                Errors = true;
                ErrorMessage = del.RootMobilePickingItem.errors[0]._errorMsg;
            }
        }
    }
}
