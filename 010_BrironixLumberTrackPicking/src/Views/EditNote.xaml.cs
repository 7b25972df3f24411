/*
 * Shows a page for writing one note, either for an order header or for an order item, and saving
 * it. The constructor reads the app session, then chooses and binds one of two view models based
 * on the note type. The save handler checks WiFi through that session and rejects an empty note.
 * It then inserts the note through the matching view model and closes the page on success. Insert
 * failures are shown as messages, and remote or server-response errors are reported as a network
 * problem.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Picking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditNote : HHStatusBarContentPage
	{
		// Models
		PickingEditNoteViewModel	model;
		/// <summary>
		/// Per instance, only the header pair or the item pair of models is assigned, according to
		/// Type; the other pair stays null.
		/// </summary>
		PickingEditItemNoteViewModel itemModel;
		GetOrderHeaderNotesViewModel NotesModel;
		GetOrderItemsNotesViewModel NotesItemModel;
		EditNoteType Type;
		/// <summary>
		/// Application session
		/// </summary>
		Brironix.LumberTrack.Picking.Model.Session session;

		/// <summary>
		/// Class constructor
		/// </summary>
		public EditNote(GetOrderHeaderNotesViewModel notesModel, EditNoteType type, GetOrderItemsNotesViewModel notesItemModel)
		{
			InitializeComponent();

			// The casts require the current application to be the picking App and its session to
			// be a picking Session.
			var app = (Brironix.LumberTrack.Picking.App)Xamarin.Forms.Application.Current;
			session = (Brironix.LumberTrack.Picking.Model.Session)app.Session;

			Type = type;

			// Any type other than OrderHeader takes the item branch, so notesItemModel must be
			// non-null in that case.
			if (type == EditNoteType.OrderHeader)
			{
				this.NotesModel = notesModel;

				// Setup Bindings here
				this.model = new PickingEditNoteViewModel(this.NotesModel);
				this.BindingContext = model;
			}
			else
			{
				this.NotesItemModel = notesItemModel;

				// Setup Bindings here
				this.itemModel = new PickingEditItemNoteViewModel(notesItemModel);
				this.BindingContext = itemModel;
			}

			this.saveIcon.Clicked += SaveIcon_Clicked;

			//At startup, focus textBox_Note
			this.textBox_Note.Focus();
		}

		private Task<bool> ValidateConnectivity()
		{
			// Runs on a pool thread and returns false only after the alert is awaited, so the save
			// handler then does nothing.
			return Task.Run(async () =>
			{
				var isWificonnected = false;
				//Check WiFi
				if (session.IsWifiConnected) isWificonnected = true;
				else
				{
					await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Alert("Please, verify your Network Connection.", true);
				}
				return isWificonnected;
			});
		}

		#region Event Handlers

		async void SaveIcon_Clicked(object sender, EventArgs e)
		{
			try
			{
				//Validate connectivity
				var isConnected = await ValidateConnectivity();
				if (isConnected)
				{

					if (Type == EditNoteType.OrderHeader)
					{
						if (!string.IsNullOrEmpty(this.model.Comments))
						{
							await this.model.InsertNote(NotesModel.HasNotes);

							// When RootAddNote is null, the comparison is false and the save
							// counts as a success.
							if (model.RootAddNote?.errors.Count > 0)
							{
								await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(model.ErrorMessage, false, true);
							}
							else
							{
								await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Note successfully added.", false, true);
								await Navigation.PopAsync();
							}
						}
						else
						{
							await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, enter a note.", false, true);
						}
					}
					else
					{
						if (!string.IsNullOrEmpty(this.itemModel.Comments))
						{
							await this.itemModel.InsertNote(NotesItemModel.HasNotes);

							if (itemModel.RootAddNote?.errors.Count > 0)
							{
								await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(itemModel.ErrorMessage, false, true);
							}
							else
							{
								await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Note successfully added.", false, true);
								await Navigation.PopAsync();
							}
						}
						else
						{
							await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, enter a note.", false, true);
						}
					}
				}

			}
			catch (AggregateException ex)
			{
				// An aggregate containing no PickingRemoteException ends here without any message.
				if (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
				{
					await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false, true);
				}

			}
			catch (Exception ex)
			{
				// Any other error text is shown to the user unchanged.
				if (ex.Message.Contains("server response"))
				{
					await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show("Please, verify your Network Connection.", false, true);
				}
				else
					await Brironix.LumberTrack.Common.UI.Controls.MessageBox.Show(ex.Message, false, true);
			}
		}

		#endregion
	}
}
