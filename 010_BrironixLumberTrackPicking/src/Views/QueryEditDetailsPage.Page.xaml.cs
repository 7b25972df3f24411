/*
 * Shows one tag's detail lines in a list and opens child pages to add or edit a line, or deletes a
 * line after the user confirms. The constructor builds a QueryEditDetailsPageViewModel from the
 * parent QueryTagEditViewModel's detail list and binds it. OnAppearing then rebuilds and rebinds
 * that view model each time the page shows, including on return from a child page. When a child
 * page saves, its saved flag is stored in HasEditedDetails and passed on through DetailsSaved.
 * Every add, edit and delete first needs WiFi, and a PickingRemoteException inside an
 * AggregateException resets the app.
 */
using Brironix.LumberTrack.Picking.Model.JSON;
using TagsEdit = Brironix.LumberTrack.Picking.Model.JSON.TagsEdit;
using Brironix.LumberTrack.Picking.ViewModel;
using Brironix.LumberTrack.Common.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.Exceptions;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class QueryEditDetailsPage : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
    {
        /// <summary>
        /// Passes each child page's saved flag to the owner of this page, after HasEditedDetails
        /// has been set to the same value.
        /// </summary>
        public event EventHandler<bool> DetailsSaved;
        QueryEditDetailsPageViewModel editDetailModel;
        QueryTagEditViewModel mainModel;
        /// <summary>
        /// Holds the last tapped line so the Edit and Delete branches of EditTags work on the same
        /// item.
        /// </summary>
        TagsEdit.Detail detailItem;
        string TagType;
        bool enabledTagType;
        Model.Session session;

        /// <summary>
        /// The chained parameterless constructor runs before this body. TagType and enabledTagType
        /// are kept so later view-model rebuilds get the same settings.
        /// </summary>
        public QueryEditDetailsPage(QueryTagEditViewModel editPageModel, bool enabledTagType) : this()
        {
            session = (Model.Session)((App)Application.Current).Session;
            mainModel = editPageModel;
            this.enabledTagType = enabledTagType;
            TagType = editPageModel.TagType;
            editDetailModel = new QueryEditDetailsPageViewModel(editPageModel.RootEditTag.Tags?.Detail, TagType, mainModel, enabledTagType);
            BindingContext = editDetailModel;
            TagDetailsList.ItemTapped += EditTags;
            // The toolbar click reuses the ItemTapped handler signature, so it passes null event
            // args. AddTags never reads them.
            addIcon.Clicked += (s, e) => AddTags(s, null);
            Title = "Edit Tag Detail";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilding the view model copies the edited lines back into mainModel's post list.
            var detailEdit = editDetailModel.TagsDetailList.Select(d => new TagsEdit.Detail { tagNum = d.tagNum, product = d.product, pcsWidth = d.pcsWidth, pcsLength = d.pcsLength, decLength = d.decLength, pcsSize = d.pcsSize, grade = d.grade, volume = d.volume, pieces = d.pieces, weightQuantity = d.weightQuantity, weightUnit = d.weightUnit, FinalQty = d.FinalQty, WidthQty = d.WidthQty, Attribute = d.Attribute }).ToList();
            // The rebuild passes the old view model's TypeVal, not the TagType field, so any type
            // value held in the view model carries over.
            editDetailModel = new QueryEditDetailsPageViewModel(detailEdit, editDetailModel.TypeVal, mainModel, enabledTagType);
            TagDetailsList.ItemsSource = editDetailModel.TagsDetailList;
            BindingContext = editDetailModel;
        }

        /// <summary>
        /// Records the saved flag on the view model, then raises DetailsSaved with the same value.
        /// </summary>
        private void ValueChanged(object s, bool ev)
        {
            editDetailModel.HasEditedDetails = ev;
            this.DetailsSaved.Invoke(this, ev);
        }

        private void Control_TagSavedValue_(object s, bool ev)
        {
            editDetailModel.HasEditedDetails = ev;
            this.DetailsSaved.Invoke(this, ev);
        }
        
        /// <summary>
        /// Checks only the session's WiFi flag. When WiFi is off, the alert is awaited before false
        /// is returned, so callers do nothing until the user dismisses it.
        /// </summary>
        private async Task<bool> ValidateConnectivity()
        {
            if (session.IsWifiConnected)
                return true;

            await MessageBox.Alert("Please, verify your Network Connection.");

            return false;
        }


        async void AddTags(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // The add page is built and subscribed before the connectivity check. It is pushed
                // only when WiFi is available.
                var control = new QueryEditTagAddDetail(editDetailModel);

                control.DetailsSaved += (s, ev) =>
                {
                    editDetailModel.HasEditedDetails = ev;
                    this.DetailsSaved.Invoke(this, ev);
                };

                if (await ValidateConnectivity())
                {
                    await Navigation.PushAsync(control);
                }
            }
            catch (AggregateException ae)
            {
                // Only a PickingRemoteException among the inner exceptions resets the app. Any
                // other AggregateException is caught and ignored.
                if (ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                    ((ILumberTrackApp)Application.Current).Reset();
            }
        }

        async void EditTags(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is cast straight to a detail line, so the list's items source must
            // hold TagsEdit.Detail objects.
            detailItem = (TagsEdit.Detail)e.Item;
            
            string[] buttonTitles = new string[] { "Edit", "Delete" };

            var answer = await MessageBox.Show(this, "Please select an option:", true, true, buttonTitles);

            switch (answer)
            {
                case "Edit":
                    try
                    {
                        if (await ValidateConnectivity())
                        {
                            // Loads the tapped line's size, length, grade and final quantity into
                            // the shared view model before the edit page opens, so that page
                            // starts from these values.
                            editDetailModel.Width = detailItem.pcsSize;
                            editDetailModel.Length = detailItem.pcsLength;
                            editDetailModel.Grade = detailItem.grade;
                            editDetailModel.FinalQty = detailItem.FinalQty;

                            // Gives the edit page the line's position in the bound list. IndexOf
                            // returns -1 if the tapped object is not in that list.
                            var index = editDetailModel.TagsDetailList.IndexOf(detailItem);

                            var control = new QueryEditTagDetailSingular(detailItem, editDetailModel, TagType, index);
                            control.DetailsSaved += (s, ev) =>
                            {
                                editDetailModel.HasEditedDetails = ev;
                                this.DetailsSaved.Invoke(this, ev);
                            };

                            await Navigation.PushAsync(control);
                        }
                    }
                    catch (AggregateException ae)
                    {
                        if (ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)Application.Current).Reset();
                    }
                    break;
                case "Delete":
                    try
                    {

                        if (await ValidateConnectivity())
                        {
                            bool userAnswer = await MessageBox.Show("Delete detail ?", "Tag Details", MessageBoxButtons.YesNo, this);


                            if (userAnswer)
                            {
                                // Removes the tapped object from the bound list by reference.
                                editDetailModel.TagsDetailList.Remove(detailItem);


                                //Se elimina en el resultado
                                foreach (var item in mainModel.RootEditTag.Tags.Detail)
                                {
                                    // The parent's list is matched on field values, not by
                                    // reference: WidthQty, pcsLength, grade and FinalQty must all
                                    // be equal. For example, if two lines share width quantity 4,
                                    // length 12, grade A and final quantity 10, only the first one
                                    // found is removed.
                                    if (item.WidthQty == detailItem.WidthQty && item.pcsLength == detailItem.pcsLength && item.grade == detailItem.grade && item.FinalQty == detailItem.FinalQty)
                                    {
                                        mainModel.RootEditTag.Tags.Detail.Remove(item);
                                        // Leaving the loop right after Remove matters. Changing a
                                        // standard .NET list while a foreach is still enumerating
                                        // it makes the next step throw.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (AggregateException ae)
                    {
                        if (ae.InnerExceptions.Where(w => w is PickingRemoteException).Any())
                            ((ILumberTrackApp)Application.Current).Reset();
                    }
                    break;
            }
        }



    }
}
