using Xamarin.Forms;

using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;
using Brironix.LumberTrack.Picking.Model.JSON.SalesOrderDetails;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;

namespace Brironix.LumberTrack.Picking.Model
{
    public class EditTagDetailTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LumberType { get; set; }

        public DataTemplate VolumeType { get; set; }
        public DataTemplate AttributeType { get; set; }

        /// <summary>
        /// Throws InvalidCastException for any item that is not a TagsEdit.Detail, and
        /// NullReferenceException for null.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            JSON.TagsEdit.Detail detail = (JSON.TagsEdit.Detail)item;

            // A Detail with no width is shown with the volume template. AttributeType is never
            // returned.
            if (string.IsNullOrEmpty(detail.WidthQty))
            {
                return VolumeType;
            }
            return LumberType;
        }
    }
}
