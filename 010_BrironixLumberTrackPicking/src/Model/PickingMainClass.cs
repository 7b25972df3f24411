/*
 * Builds the app's master-detail shell and makes it the application's main page, with a menu as
 * master and a NavigationPage as detail. The detail stack starts on a placeholder page that is
 * dropped once a real page is pushed. The parameterless constructor chains to the other with null,
 * then signs the session out and lands on a logon screen. Opening or closing the menu closes any
 * dialog open on the current HHContentPage.
 */
using System;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Picking.Views;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Model
{
    public class PickingMainClass
    {
        private readonly ContentPage emptyPage;
        private readonly MasterDetailPage masterDetailPage;
        private readonly App application;

        public PickingMainClass()
            : this(null)
        {
            // This runs only after the chained constructor has built the shell, so application and
            // masterDetailPage are already set here.
            application.Session.SignOut();
            application.Session.Disconnect();
            masterDetailPage.Master = new MenuPage();
            // The push comes before the removal so that emptyPage is no longer the only page on
            // the stack when it is taken out. That leaves LogonScreen as the root.
            masterDetailPage.Detail.Navigation.PushAsync(new LogonScreen());
            masterDetailPage.Detail.Navigation.RemovePage(emptyPage);
        }

        public PickingMainClass(ContentPage navigationContent)
        {
            // A NavigationPage needs a root page to be created, so this empty page fills that slot
            // until real content replaces it.
            emptyPage = new ContentPage();
            application = (App)Application.Current;
            masterDetailPage = new MasterDetailPage();
            masterDetailPage.Title = "LumberTrack Picking";
            masterDetailPage.MasterBehavior = MasterBehavior.Popover;
            masterDetailPage.Master = new MenuPage();
            NavigationPage detailPanel = new NavigationPage(emptyPage);
            detailPanel.Style = new Style(typeof(NavigationPage));
            detailPanel.Style.BaseResourceKey = "navigationPageBackgroundLight";
            masterDetailPage.Detail = detailPanel;
            application.MainPage = masterDetailPage;
            if (navigationContent != null)
            {
                masterDetailPage.Detail.Navigation.PushAsync(navigationContent, true);
                masterDetailPage.Detail.Navigation.RemovePage(emptyPage);
            }
            // The handler is attached last, after the detail stack is in its final state.
            masterDetailPage.IsPresentedChanged += HasIsPresentChanged;
        }

        private void HasIsPresentChanged(object sender, EventArgs e)
        {
            MasterDetailPage master = (MasterDetailPage)sender;
            if (master.Detail is NavigationPage)
            {
                NavigationPage navigationPage = (NavigationPage)master.Detail;
                if (navigationPage.CurrentPage is HHContentPage)
                {
                    HHContentPage page = (HHContentPage)navigationPage.CurrentPage;
                    if (page.IsDialogOpen)
                    {
                        application.HideKeyboard();
                        page.PopDialogAsync();
                    }
                }
            }
        }

        public MasterDetailPage MainPage
        {
            get { return masterDetailPage; }
        }
    }
}
