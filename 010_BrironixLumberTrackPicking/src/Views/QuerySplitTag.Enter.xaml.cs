/*
 * Runs the two actions of a split-tag page: posting a split and opening its details calculation.
 * OnEnter uses the detailed or no-detail model according to SplitOption and stops early when that
 * model has no split tag. Otherwise it builds a QueryTagSplitPostViewModel and shows its
 * SplitMessage. If the result has no errors and has a transaction reference, it may offer to
 * print. AddDetail seeds the detail rows of the shared MainModel before it pushes
 * QuerySplitDetailsCalculation. Both act only after ValidateConnectivity succeeds, and both reset
 * the application on an AggregateException that wraps a PickingRemoteException.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.Exceptions;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.ORM;
using Brironix.LumberTrack.Common.UI;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Model.JSON.TagPrinter;
using Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
	public partial class QuerySplitTag : HHStatusBarContentPage
	{
		private async void OnEnter()
		{
			try
			{
				if(await ValidateConnectivity())
				{
					IsProcessing = true;

					var hastagdetails = false;
					var validationmessage = string.Empty;

					object model = null;

					if (SplitOption == QueryTagSplitOptions.TagSplitOptions.Detailed)
					{
						model = TagSplitWithDetailsModel;
						
						// hastagdetails becomes true when the split has no Tag, and that skips
						// posting; validationmessage stays empty unless errors were reported.
						if (TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit?.Tag == null)
						{
							hastagdetails = true;

							if (TagSplitWithDetailsModel.RootTagSplitWithDetails.errors.Count > 0)
							{
								validationmessage = TagSplitWithDetailsModel.RootMessage;
							}
						}
					}
					else
					{
						model = TagSplitNoDetailsModel;

						if (TagSplitNoDetailsModel.RootTagSplitNoDetail.TagSplit?.Tag == null)
						{
							hastagdetails = true;

							if (TagSplitNoDetailsModel.RootTagSplitNoDetail.errors.Count > 0)
							{
								validationmessage = TagSplitNoDetailsModel.RootMessage;
							}
						}
					}

					if (!hastagdetails)
					{
						// SplitMessage is shown whatever the outcome; only the error count and
						// TrnRef decide whether printing is offered.
						TagSplitPostViewModel = new QueryTagSplitPostViewModel(SplitOption, model, MainModel);

						await MessageBox.Show(TagSplitPostViewModel.SplitMessage, false, true);

						if(TagSplitPostViewModel.RootTagSplit.errors.Count == 0 && !String.IsNullOrEmpty(TagSplitPostViewModel.RootTagSplit.TrnRef))
						{
							// The setting comes from the first tag; a missing chain falls back to
							// false, so the page simply pops.
							if((MainModel.RootEditTag?.Tags?.Tag?.FirstOrDefault().promptPrint ?? false) == true)
							{
								if (await MessageBox.Show("Print Split Tag?", "Split Query", MessageBoxButtons.YesNo, Application.Current.MainPage))
								{
									Action onprint = null;

									var rcolval = await codeMasterActions.GetFromCode("CONFIG", "SHOWTAGPRINT");

									var viewModel = new QueryTagPrinterViewModel
									(
										TagSplitPostViewModel.RootTagSplit.TrnRef,
										MainModel.RootEditTag?.Tags?.Tag?.FirstOrDefault().loc,
										onprint,
										true
									);

									// Printer selection is on only when the first config value
									// equals "YES" exactly.
									var showprinter = rcolval.Count > 0 && rcolval.FirstOrDefault().Val.Equals("YES");
									var printercount = viewModel?.RootTagPrinter?.TagPrinters?.Count() ?? 0;

									// Branch order matters: printer lookup errors or disabled
									// selection print with an empty id; zero printers show a
									// message; one printer prints directly. With "YES" and three
									// printers, the picker page is pushed and this page is
									// removed, so going back skips it.
									if (viewModel.RootTagPrinter.errors?.Any() == true)
									{
										await Print(string.Empty);
									}
									else if (!showprinter)
									{
										await Print(string.Empty);
									}
									else if ((printercount == 0) && showprinter)
									{
										await MessageBox.Show("The printers are not available", false, false);
									}
									else if (showprinter && printercount == 1)
									{
										await Print(viewModel.RootTagPrinter.TagPrinters.FirstOrDefault().printerid);
									}
									else
									{
										await Navigation.PushAsync(new QueryTagPrinters(viewModel, async (printerID) =>
										{
											await Print(printerID);
										}));

										Navigation.RemovePage(this);
									}

									onprint = null;
								}
								else
								{
									// Declining the print prompt just closes the page.
									await Navigation.PopAsync();
								}
							}
							else
							{
								await Navigation.PopAsync();
							}
						}
					}
					else
					{
						await MessageBox.Show(validationmessage);
					}
					IsProcessing = false;
				}
			}
			catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
			{
				((ILumberTrackApp)Application.Current).Reset();
			}
		}
		private async void AddDetail()
		{
			try
			{
				await SetProcessingAsync(true);

				if (await ValidateConnectivity())
				{
					if (TagSplitWithDetailsModel.RootTagSplitWithDetails.TagSplit?.TagDetail == null)
					{
						// A null TagDetail without errors does nothing.
						if (TagSplitWithDetailsModel.RootTagSplitWithDetails.errors.Count > 0)
						{
							await MessageBox.Show(TagSplitWithDetailsModel.RootMessage);
						}
					}
					else
					{
						// Each row is cast to the detailed TagDetail type; origQty 12 sets
						// MaxValue to "12", and pcsSize sets WidthValue the same way.
						foreach (Model.JSON.TagSplit.WithDetail.TagDetail row in MainModel.Details)
						{
							row.MaxValue = row.origQty.ToString();
							row.WidthValue = row.pcsSize.ToString();
						}

						var calcpage = new QuerySplitDetailsCalculation(MainModel);
						await Navigation.PushAsync(calcpage);
					}
				}
			}
			catch (AggregateException ex) when (ex.InnerExceptions.Where(w => w is PickingRemoteException).Any())
			{
				((ILumberTrackApp)Application.Current).Reset();
			}
			finally
			{
				// Runs on every exit, including a caught remote failure or failed connectivity.
				await SetProcessingAsync(false);
			}
		}
	}
}
