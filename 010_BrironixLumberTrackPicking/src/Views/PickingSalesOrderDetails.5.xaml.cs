using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingSalesOrderDetails : HHStatusBarContentPage
    {
        private sealed partial class ds
        {
            public ds()
            {
            }

            /// <summary>
            /// Both fields start as null because the constructor assigns nothing, so readers must
            /// check them before use.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// This holds a reference to the page type itself, not a copy.
            /// </summary>
            internal PickingSalesOrderDetails root;
        }
    }
}
