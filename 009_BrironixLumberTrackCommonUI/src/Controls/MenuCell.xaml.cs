/*
 * Declares a view cell whose layout comes from its paired XAML, loaded by the constructor.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class MenuCell : ViewCell
    {
        public MenuCell()
        {
            InitializeComponent();
        }
    }
}
