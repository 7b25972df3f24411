/*
 * Sets up the picking application and holds its app-wide state. The constructor builds the first
 * screen from a PickingMainClass given a LogonScreen, and then makes sure the local database
 * tables exist. Eight menu-hiding flags are kept in Application.Properties and saved each time one
 * is set. Reset swaps the whole page stack for a fresh PickingMainClass and tells the user the
 * session expired. FooterContext is a small bindable holder whose Text change is announced to any
 * bound view.
 */
using System;

using Xamarin.Forms;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Views;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using System.ComponentModel;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking
{
    public partial class App : LumberTrackApplication
    {
        public const string LOCAL_DATABASE_NAME = "LumberTrackPicking.db";
        public object LocMainPage { get; set; }
        /// <summary>
        /// Hides the base Instance with a typed view of Application.Current; the cast throws
        /// InvalidCastException if the running application is not this App.
        /// </summary>
        public new static App Instance
        {
            get
            {
                return (App)Current;
            }
        }

        /// <summary>
        /// Created up front so footer bindings have a non-null source from the start; replacing the
        /// instance raises no change notice.
        /// </summary>
        public FooterContext FooterDataContext { get; set; } = new FooterContext();

        public class FooterContext : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The footer shows this text until something assigns Text.
            /// </summary>
            private string text = "Count: 0";
            public string Text
            {
                get { return text; }
                set
                {
                    // Uses string value equality, so assigning the same text again raises no
                    // PropertyChanged and bound views are not refreshed needlessly.
                    if (Text != value)
                    {
                        text = value;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
                    }
                }

            }
        }
        public App()
        {
            InitializeComponent();
            // The constructor passes a LogonScreen here, while Reset constructs PickingMainClass
            // with no argument.
            PickingMainClass pickingClient = new PickingMainClass(new LogonScreen());
            MainPage = pickingClient.MainPage;
            // Set only here, so after Reset it still refers to the page built at startup, not the
            // current MainPage.
            LocMainPage = pickingClient.MainPage;
            // Runs synchronously inside the constructor, after the main page is assigned.
            CreateDatabaseWithTables();
        }

        /// <summary>
        /// Each of the eight HideMainMenu flags follows this pattern: a missing key reads as false
        /// (shown), and a stored value that is not a bool makes the cast throw. The setter writes
        /// the key and starts SavePropertiesAsync without awaiting it, so the save may finish after
        /// the setter returns.
        /// </summary>
        public bool HideMainMenuStaging
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuStaging"))
                {
                    return (bool)Properties["HideMainMenuStaging"];
                }
                else
                {
                    return false;
                }

            }
            set
            {
                Properties["HideMainMenuStaging"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuShipping
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuShipping"))
                {
                    return (bool)Properties["HideMainMenuShipping"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuShipping"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuUnPicking
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuUnPicking"))
                {
                    return (bool)Properties["HideMainMenuUnPicking"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuUnPicking"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuQuery
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuQuery"))
                {
                    return (bool)Properties["HideMainMenuQuery"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuQuery"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuCategories
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuCategories"))
                {
                    return (bool)Properties["HideMainMenuCategories"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuCategories"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuSignature
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuSignature"))
                {
                    return (bool)Properties["HideMainMenuSignature"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuSignature"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuConsumption
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuConsumption"))
                {
                    return (bool)Properties["HideMainMenuConsumption"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuConsumption"] = value;
                SavePropertiesAsync();
            }
        }

        public bool HideMainMenuReceiving
        {
            get
            {
                if (Properties.ContainsKey("HideMainMenuReceiving"))
                {
                    return (bool)Properties["HideMainMenuReceiving"];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Properties["HideMainMenuReceiving"] = value;
                SavePropertiesAsync();
            }
        }

       
        /// <summary>
        /// flagFlow is local to each call, so it only stops the queued callback of this one call
        /// from running its body twice.
        /// </summary>
        public override void Reset()
        {
            bool flagFlow = true;

            // The page swap is posted to the UI thread and delayed 100 ms, so Reset can be called
            // from any thread and returns at once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await System.Threading.Tasks.Task.Delay(100);

                if (flagFlow)
                {
                    flagFlow = false;
                    // Replacing MainPage drops the old navigation stack, and the message box is
                    // awaited only after the new page is in place.
                    PickingMainClass pickingClient = new PickingMainClass();
                    MainPage = pickingClient.MainPage;
                    await MessageBox.Show("Session expired. Please sign in.");
                }
            });
        }

        /// <summary>
        /// Tells the base application which settings set applies to this app.
        /// </summary>
        public override ApplicationType SettingsType
        {
            get
            {
                return ApplicationType.Picking;
            }
        }

        /// <summary>
        /// Hands the base class the shared Model.Session singleton rather than a new session.
        /// </summary>
        public override ISession Session
        {
            get
            {
                return Model.Session.Instance;
            }
        }

        /// <summary>
        /// Creates only the tables for this app of the local database, not the one defined in the interface ILocalbase.
        /// </summary>
        public void CreateDatabaseWithTables()
        {
            // DependencyService returns null when no platform implementation is registered, and
            // the next call would then throw NullReferenceException.
            ILocalBase localBase = DependencyService.Get<ILocalBase>();

            // The WorkOrder table stands for the whole group: if it exists, none of the eight
            // tables below are created, even if some of them are missing.
            if (!localBase.TableExists<WorkOrder>(LOCAL_DATABASE_NAME, "WorkOrder"))
            {
                localBase.CreateTable<WorkOrder>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<WorkOrderTags>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<Tags>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<PhysicalCount>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<BatchPhysicalCountTagsProducts>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<Shipments>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<ShipmentTags>(LOCAL_DATABASE_NAME);
                localBase.CreateTable<TagAdjust>(LOCAL_DATABASE_NAME);
            }

            // Checked on its own, so TagCategories is created even when the WorkOrder group
            // already exists.
            if (!localBase.TableExists<TagCategories>(LOCAL_DATABASE_NAME, nameof(TagCategories)))
            {
                localBase.CreateTable<TagCategories>(LOCAL_DATABASE_NAME);
            }
        }

        /// <summary>
        /// The lifecycle hooks do nothing; the menu flags are saved by their setters instead.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        protected override void OnStart()
        {
        }
    }
}
