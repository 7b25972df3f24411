/*
 * Builds the side menu items from the session's connection state at construction time. The default
 * constructor checks app.Session.IsConnected once and fills Items with either the connected or the
 * disconnected list; it does not rebuild them when the state changes later. Each item carries a
 * title, an icon string taken from the application resources, and either a page type to open or,
 * for Privacy Policy, a URI.
 */
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Pages;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Views;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using MenuItem = Brironix.LumberTrack.Common.UI.Objects.MenuItem;


namespace Brironix.LumberTrack.Picking.ViewModel
{
    public class MenuPageViewModel
    {
        public ObservableCollection<MenuItem> Items { get; private set; }
        public string Title { get; private set; } = "Menu";
        public string Icon { get; private set; } = "hamburger.png";

        public MenuPageViewModel()
        {
            // Items has to exist before the Create methods run, because they only append to it.
            Items = new ObservableCollection<MenuItem>();
            var app = (App)Application.Current;

            if (app.Session.IsConnected)
            {
                CreateConnectedMenu();
            }
            else
            {
                CreateDisconnectedMenu();
            }
        }
        /// <summary>
        /// The chained default constructor first builds the session-based menu, so the app and its
        /// session must be available on this path too; Items is then replaced by the caller's
        /// collection, and the menu just built is not kept.
        /// </summary>
        public MenuPageViewModel(ObservableCollection<MenuItem> items) : this()
        {
            Items = items;
        }

        /// <summary>
        /// Appends four entries without clearing Items, so a second call adds duplicates; this list
        /// has no sign-out or user profile entry.
        /// </summary>
        public void CreateDisconnectedMenu()
        {
            this.Items.Add(new MenuItem
            {
                Title = "Connection Setup",
                IconSource = Application.Current.Resources["fa-gear"].ToString(),
                TargetType = typeof(ConnectionSetupPage)
            });

            this.Items.Add(new MenuItem()
            {
                Title = "Preferences",
                IconSource = Application.Current.Resources["fa-sliders"].ToString(),
                TargetType = typeof(Preferences)
            });
            this.Items.Add(new MenuItem()
            {
                Title = "Settings",
                IconSource = Application.Current.Resources["fa-cogs"].ToString(),
                TargetType = typeof(Settings)
            });
            this.Items.Add(new MenuItem()
            {
                Title = "About",
                IconSource = Application.Current.Resources["fa-info-circle"].ToString(),
                TargetType = typeof(AboutDialog)
            });
        }

        /// <summary>
        /// Appends five entries without clearing Items; Connection Setup and About appear in both
        /// lists, and Privacy Policy is the only item that points at a URI instead of a page type.
        /// </summary>
        public void CreateConnectedMenu()
        {
            this.Items.Add(new MenuItem
            {
                Title = "Connection Setup",
                IconSource = Application.Current.Resources["fa-gear"].ToString(),
                TargetType = typeof(ConnectionSetupPage)
            });

            this.Items.Add(new MenuItem
            {
                Title = "User Profile",
                IconSource = Application.Current.Resources["fa-user-circle-o"].ToString(),
                TargetType = typeof(SignatureCapturePage)
            });

            this.Items.Add(new MenuItem
            {
                Title = "Sign Out",
                IconSource = Application.Current.Resources["fa-sign-out"].ToString(),
                TargetType = typeof(PickingMainClass)
            });

            this.Items.Add(new MenuItem()
            {
                Title = "About",
                IconSource = Application.Current.Resources["fa-info-circle"].ToString(),
                TargetType = typeof(AboutDialog)
            });

            this.Items.Add(new MenuItem
            {
                Title = "Privacy Policy",
                TargetURI = new Uri("http://www.vendor.example/company/privacy.aspx"),
                Visibility = true,
                IconSource = Application.Current.Resources["fa-file-text-o"].ToString()
            });
        }
    }
}
