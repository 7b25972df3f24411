/*
 * Handles the Next action of the batch physical count page by checking the scanned tag's
 * characters before anything else runs. A valid tag leads to verification and then a save to the
 * staging area, both run on the main thread through a callback. A failed save plays the error
 * sound and shows the exception message, while an invalid tag gets an "Invalid Format" alert
 * instead.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Picking.Helper;
using Brironix.LumberTrack.Common.UI.Utils;
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.ViewModel;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        private async Task OnNext()
        {
            // Null entry text is checked as an empty string rather than throwing.
            TagCharacterValidator tagCharacterValidator = new TagCharacterValidator();
            // A valid tag goes on whether or not the session is connected; only a bad tag gets the
            // error sound and "Invalid Format" alert.
            if (tagCharacterValidator.ValidateTag(entryScanTag.Text ?? string.Empty))
            {
                // Holds the outcome of Task.Run, either true or its exception, which the final
                // await rethrows to the caller.
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

                try
                {
                    await Task.Run(async () =>
                    {

                        // The background task only posts this work to the main thread, so OnNext
                        // can finish before verification or saving ends.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Verification uses the tag stored on _oKeyClicked, not the entry text
                            // validated above; if that tag is null or empty, nothing is verified,
                            // saved or alerted.
                            if (!string.IsNullOrEmpty(_oKeyClicked.scanTagWT))
                                await HandleScanVerify(_oKeyClicked.scanTagWT, new PTPhyNPHandPart(), async result =>
                                {
                                    var oDyn = result;
                                    try
                                    {
                                        if (oDyn != null)
                                        {
                                            // If _loadincrmResult is not a
                                            // List<PickListViewModel>, the cast throws and the
                                            // catch below reports it.
                                            HandlePartTransaction.SaveStagingArea((List<PickListViewModel>)_loadincrmResult, _scanVerifyresult, _oKeyClicked);
                                        }

                                    }
                                    catch (Exception ef)
                                    {
                                        SoundPlayer.PlayError();
                                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Unable to save scan: " + ef.Message, "OK");
                                    }

                                });
                        });
                    });

                    tcs.SetResult(true);


                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }

                await tcs.Task;
            }
            else
            {
                SoundPlayer.PlayError();
               
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("LumberTrack Picking", "Invalid Format", "OK");
            }


        }

    }
}
