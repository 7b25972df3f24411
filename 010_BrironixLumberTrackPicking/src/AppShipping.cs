/*
 * Shipping state kept on the app: Shipment and IsBusy are static and shared across instances,
 * while the selections and workflow flag belong to each App, and ProcessRequestGroup starts
 * non-null.
 */
using System;
using Brironix.LumberTrack.Picking.Model.JSON;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking
{
    // The shipment chosen on the carrier list, shared by the shipping pages.
    public partial class App
    {
        public static ShipmentOrder Shipment { get; set; }
        public static bool IsBusy { get; set; }
        public ShipmentOrder SelectedOrder { get; set; }
        public ShipmentOrder SelectedShipment { get; set; }
        public string SelectedPkgCtrlNum { get; set; }
        public ProcessRequestGroup ProcessRequestGroup { get; set; } = new ProcessRequestGroup();
        public bool ExceptionWorkflowHappened { get; set; }

        /// <summary>
        /// BeginInvokeOnMainThread queues the action on the UI thread and returns without waiting
        /// for it to run.
        /// </summary>
        public void InvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }
}
