/*
 * Renders HHViewCell rows so that a tap on a row toggles its IsExpanded. GetCellCore wires each
 * cell to Cell_Tapped, which flips IsExpanded and then calls ForceUpdateSize so the list
 * remeasures the row at its new height.
 */
using System;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Brironix.LumberTrack.Common.Android.Interfaces;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;


[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.LumberTrack.Common.UI.Controls.HHViewCell), typeof(Brironix.LumberTrack.Common.Android.CustomRenderers.HHViewCellCustomRenderer))]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
	/// <inheritdoc />
	/// <summary>
	/// Renderer for HHViewCell
	/// </summary>
    public class HHViewCellCustomRenderer : ViewCellRenderer
    {
	    /// <summary>
	    /// Binds the row view to the cell; recycled views come back through convertView, are
	    /// rebound by the base renderer and are made focusable again.
	    /// </summary>
	    protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView,
		    ViewGroup parent, global::Android.Content.Context context)
	    {
		    global::Android.Views.View view = convertView;

		    // The cast throws for any cell that is not an HHViewCell. The renderer is registered
		    // only for that type.
		    HHViewCell cell = (HHViewCell) item;

		    view = base.GetCellCore(item, convertView, parent, context);
		    // GetCellCore runs again whenever a row is rebound, so the handler is removed before
		    // it is added. With two subscriptions, one tap would flip IsExpanded twice and leave
		    // it unchanged.
		    cell.Tapped -= Cell_Tapped;
		    cell.Tapped += Cell_Tapped;
		    view.Focusable = true;

			return view;
	    }

	    protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
		    base.OnCellPropertyChanged(sender, e);
	    }
	    
	    private void Cell_Tapped(object sender, EventArgs e)
	    {
		    HHViewCell cell = (HHViewCell) sender;
		    cell.IsExpanded = !cell.IsExpanded;
		    cell.ForceUpdateSize();
	    }
    }
}
