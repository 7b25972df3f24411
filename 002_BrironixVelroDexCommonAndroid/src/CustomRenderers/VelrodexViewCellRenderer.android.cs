using System;
using Android.Graphics;
using Android.Views;
using Brironix.VelroDex.Common.Android.CustomRenderers;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.UI;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportCell(typeof(Brironix.VelroDex.Common.UI.VelroDexViewCell), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelrodexViewCellRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    /// <summary>
    /// Renderer for VelroDexViewCell rows: a tap expands or collapses the row through its
    /// VelroDexListView parent and recolours the row's separator.
    /// </summary>
    public class VelrodexViewCellRenderer : ViewCellRenderer
    {
        private static Color separatorColor;
        private static BaseActivity baseActivity;


        public VelrodexViewCellRenderer()
        {
            // Resolved once per renderer, so the "SeparatorColor" resource must exist and parse as
            // an Android colour string before any cell is created.
            separatorColor = Color.ParseColor(Xamarin.Forms.Application.Current.Resources["SeparatorColor"].ToString());
            baseActivity = (BaseActivity) Xamarin.Forms.Forms.Context;
        }

        protected override View GetCellCore(Xamarin.Forms.Cell item, View convertView, ViewGroup parent, global::Android.Content.Context context)
        {

            var view = convertView;

            // Handlers are attached to every cell bound here, whether its row view is new or a
            // recycled convertView; they are static, so removing first keeps one subscription per
            // cell even when the cell later gets another renderer.
            if (view == null)
            {
                view = base.GetCellCore(item, convertView, parent, context);
            }

            item.Tapped -= OnCellTapped;
            item.Tapped += OnCellTapped;
            item.Disappearing -= OnDisappearing;
            item.Disappearing += OnDisappearing;

            return view;
        }

        private static void OnDisappearing(object sender, EventArgs e)
        {
            var currentCell = sender as VelroDexViewCell;

            // Hiding dynamic content when an expanded row scrolls out of view keeps it from being
            // drawn on a recycled row.
            if (currentCell.IsExpanded)
            {
                currentCell.ShowDynamicContent = false;
            }
        }

        private static void OnCellTapped(object sender, EventArgs e)
        {
            var cell = (VelroDexViewCell)sender;
            var parent = (VelroDexListView)cell.Parent;

            // Outside touch mode, such as with a hardware keyboard, a tap never collapses a row;
            // it always expands the tapped one.
            if (cell.IsExpanded && baseActivity.IsInTouchMode)
            {
                parent.ContractCell();
            }
            else
            {
                parent.ExpandCell(cell.BindingContext);
            }

            // A cell bound to a recycled row view may have no renderer of its own.
            var rowView = Platform.GetRenderer((Xamarin.Forms.VisualElement)cell.View) as ViewGroup;
            ((rowView?.Parent as ViewGroup)?.Parent as ViewGroup)?.GetChildAt(1)?.SetBackgroundColor(separatorColor);


        }
    }
}
