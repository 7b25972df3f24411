using Brironix.LumberTrack.Common.Definitions;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Models;
using Brironix.LumberTrack.Picking.ViewModels;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BatchShipping : Common.UI.Controls.HHStatusBarContentPage, IPermissionRequest<Common.UI.Interfaces.StoragePermission>
	{
	}
}
