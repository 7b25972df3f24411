/*
 * Event data for a history menu request: the position, the requesting control's size, the menu
 * view to show and an opacity.
 */
using System;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Objects
{
    public class HistoryRequestedEventArgs : EventArgs
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double ControlWidth { get; set; }
        public double ControlHeight { get; set; }
        public View HistoryMenuView { get; set; }
        public double Opacity { get; set; }
    }
}
