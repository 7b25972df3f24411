using Brironix.LumberTrack.Common.ORM;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// Picks the template per row from whether the count line has a tag number.
    /// </summary>
    public class PhysicalCountDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Tagged { get; set; }

        public DataTemplate NonTag { get; set; }

        /// <summary>
        /// Called by the ItemsControl to determine what the ItemTemplate should be
        /// on a per-item basis.
        /// </summary>
        /// <param name="item">The data item.</param>
        /// <param name="container">The ItemsControl in which the item will be displayed.</param>
        /// <returns>The correct data binding template.</returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Null and empty tag numbers both count as untagged; the item must be a
            // BatchPhysicalCountTagsProducts or the cast throws.
            if (string.IsNullOrEmpty(((BatchPhysicalCountTagsProducts)item).TagNumber))
            {
                return NonTag;
            }

            return Tagged;
        }

    }
}
