/*
 * Lists nearby Bluetooth devices and connects to the one the user picks. Scans start when the page
 * appears and when refresh is clicked, running off the UI thread. Each device the scan reports is
 * added to the list's ObservableCollection on the main thread, skipped if its address is already
 * listed, and a placeholder item flagged LastBindingObject is kept at the end. Connecting first
 * stops discovery, which drops the placeholder, then passes the device to the Bluetooth dependency
 * service. Its success callback records the printer address and closes the page; its failure
 * callback shows an error.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Objects;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Common.UI.Pages
{
    public partial class HHBTDevices : HHContentPage
    {
        public HHBTDevices()
        {
            InitializeComponent();

            refreshButton.Clicked += RefreshButton_Clicked;

            var items = new ObservableCollection<BTDevice>();

            // Until a scan reports a device, the placeholder is the only entry; each scan update
            // removes it and adds it again, so it stays last.
            items.Add(new BTDevice { LastBindingObject = true });

            devices.ItemsSource = items;
        }

        private async void Connect(object sender, EventArgs e)
        {
            IsProcessing = true;

            await StopDiscovering();

            // The clicked button's BindingContext is the row's BTDevice; when it is not one, no
            // connection is attempted.
            var device = ((HHIconButton)sender)?.BindingContext as BTDevice;

            if (device != null)
            {
                await Xamarin.Forms.DependencyService.Get<IDependencyBlueTooth>().ConnectBTDevice(device, printer =>
                         {
                             Xamarin.Forms.DependencyService.Get<IDependencyCodesMasterActions>().AddBTPrinterAddress(printer.DeviceAddress);

                             // Resetting IsProcessing, the message and popping the page are queued
                             // on the main thread, so the callback returns true without waiting
                             // for them.
                             Device.BeginInvokeOnMainThread(async () =>
                                 {
                                     IsProcessing = false;

                                     await MessageBox.Show($"Connected to device {device.DeviceName} ({device.DeviceAddress})", false, true);

                                     await Navigation.PopAsync(true);
                                 });

                             return true;
                         }, printer =>
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        IsProcessing = false;

                                        await MessageBox.Show($"There is an error trying to connect to device {device.DeviceName} ({device.DeviceAddress})", false, true);
                                    });

                                return true;
                            });
            }
        }

        private async Task<bool> StopDiscovering()
        {
            return await Task.Run(() => {
                // Blocking on Result here waits on a thread-pool thread, not the UI thread. The
                // placeholder is removed only when the service reports true, but the method
                // returns true either way.
                if (Xamarin.Forms.DependencyService.Get<IDependencyBlueTooth>().StopDiscovering().Result)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        ((ObservableCollection<BTDevice>)devices.ItemsSource).RemoveAll(x => x.LastBindingObject);
                    });
                }

                return true;
            });
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // A scan runs every time the page appears, including when navigation returns to it.
            await SearchDevices();
        }

        private async void RefreshButton_Clicked(object sender, EventArgs e)
        {
            await SearchDevices();
        }

        private Task SearchDevices()
        {
            return Task.Run(async () => {
                                 if (!await Xamarin.Forms.DependencyService.Get<IDependencyBlueTooth>().Scan4Devices(device => {
                                     Device.BeginInvokeOnMainThread(() => {
                                                           // Example: the list holds [A, placeholder] and B is
                                                           // found: B is added, giving [A, placeholder, B]. The
                                                           // placeholder is removed and added again, giving [A,
                                                           // B, placeholder]. If A is reported again, only the
                                                           // placeholder is moved.
                                                           ObservableCollection<BTDevice> items = (ObservableCollection<BTDevice>)devices.ItemsSource;

                                                           if (items == null || items.Count == 0)
                                                               items = new ObservableCollection<BTDevice>();

                                                           if (!items.Any(x => object.Equals(x.DeviceAddress, device.DeviceAddress)))
                                                               items.Add(device);

                                                           items.RemoveAll(x => x.LastBindingObject);

                                                           items.Add(new BTDevice { LastBindingObject = true });

                                                           // Reassigning is needed when a new collection was
                                                           // created above; otherwise it sets the same instance
                                                           // again.
                                                           devices.ItemsSource = items;
                                                       });
                                     return true;
                                 }))
                                 {
                                     // A false result from Scan4Devices is treated as Bluetooth
                                     // being off: the message is shown, then the page is closed.
                                     Device.BeginInvokeOnMainThread(async () => {
                                                                   await MessageBox.Show("Bluetooh has not been enabled", "Error!", MessageBoxButtons.OK, this);

                                                                   await Navigation.PopAsync(true);
                                                               });
                                 }
                             });
        }
    }
}
