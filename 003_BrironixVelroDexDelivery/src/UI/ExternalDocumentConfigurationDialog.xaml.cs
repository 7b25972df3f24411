/*
 * Popup content view whose OK button, wired after InitializeComponent creates it, runs whatever
 * action the caller assigned to AcceptButtonDelegate.
 */
using Brironix.VelroDex.Common.UI;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.VelroDex.Delivery.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExternalDocumentConfigurationDialog : PopupContentView
	{
		public ExternalDocumentConfigurationDialog()
		{
			InitializeComponent();

			OkButton.Clicked += OnOkButtonClickedAsync;
		}

		/// <summary>
		/// Write-only from outside; if left null, clicking OK does nothing.
		/// </summary>
		public Action AcceptButtonDelegate { private get; set; }

		private async void OnOkButtonClickedAsync(object sender, EventArgs e)
		{
			AcceptButtonDelegate?.Invoke();
		}
	}
}
