using System.Collections.Generic;
using Xamarin.Forms;

namespace Brironix.VelroDex.Common.Interfaces
{
    public interface IInteractivePage
    {
        /// <summary>
        /// The propierty that stores the buttons the page has
        /// </summary>
        List<Button> Buttons { get; set; }

        /// <summary>
        /// The propierty that stores the lists the page has
        /// </summary>
        List<IListViewController> VelroDexLists { get; set; }
    }
}
