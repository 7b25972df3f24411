using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.UI.Objects;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// Each tally line is shown with a per-piece template or a volume template.
    /// </summary>
    public class TallyDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EndTallyTemplate { get; set; }

        public DataTemplate VolumeTallyTemplate { get; set; }

        /// <summary>
        /// Called by the ItemsControl to determine what the ItemTemplate should be
        /// on a per-item basis.
        /// </summary>
        /// <param name="item">The data item.</param>
        /// <param name="container">The ItemsControl in which the item will be displayed.</param>
        /// <returns>The correct data binding template.</returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every TallyBy value other than EACH uses the volume template, so a newly added value
            // falls there too.
            if (((TallyDetail)item).TallyBy != TallyBy.EACH) // if it is VBF or LF return tmpVolumeTallyTemplate else tmpEndTallyTemplate )
            {
                return VolumeTallyTemplate;
            }
            else
            {
                return EndTallyTemplate;
            }
        }

    }
}
