/*
 * Chooses between two list item templates by the item's runtime type name.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    public class StagingOrderDetailsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalView { get; set; }
        public DataTemplate SummaryView { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Case-insensitive test on the full type name, namespace included: any type whose name
            // contains summary gets SummaryView, and a null item throws.
            if (item.GetType().FullName.ToUpper().Contains("SUMMARY"))
            {
                return SummaryView;
            }
            else
            {
                return NormalView;
            }
        }
    }
}
