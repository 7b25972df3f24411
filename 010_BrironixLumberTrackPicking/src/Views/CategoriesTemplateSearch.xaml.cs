/*
 * A grid dialog that places a header search bar in its top cell, binds its new-elements section to
 * the view model, and mirrors view model changes onto the search button, the tag label and a
 * cached copy of previous category values. Clicking the search button posts that cached copy. Then
 * it either resets the app on a service error or shows the result message and clears the search
 * bar.
 */
using System;
using System.Linq;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON.PostData.CategoriesSaveTemplate;
using Brironix.LumberTrack.Picking.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesTemplateSearch : Grid, IDialogView
    {
        CategoriesTemplateSearchViewModel TagModel;
        /// <summary>
        /// Only ever set from the view model's CategPreviousValues change notice, so it stays null
        /// until the model raises that property.
        /// </summary>
        Tag CategPreviousValues;
        HHHeaderSearchBar SearchBar;
        public CategoriesTemplateSearch(HHHeaderSearchBar searchBar, CategoriesTemplateSearchViewModel model)
        {
            InitializeComponent();


            SearchBar = searchBar;
            TagModel = model;
            Grid.SetRow(searchBar, 0);
            Grid.SetColumn(searchBar, 0);

            Children.Add(searchBar);

            // These are set before the handler is subscribed below, so Model_PropertyChanged does
            // not run for these initial values.
            model.IsVisibleGridNewelements = false;
            model.TagNumber = "Last scanned Tag #:";
            this.newElementsGrid.BindingContext = model;

            model.PropertyChanged += Model_PropertyChanged;
            searchButton.Clicked += SearchButton_Clicked;

        }

        void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast assumes only the view model subscribed in the constructor raises this
            // event.
            CategoriesTemplateSearchViewModel viewModel = (CategoriesTemplateSearchViewModel)sender;

            if (e.PropertyName == "IsVisibleGridNewelements")
            {
                this.searchButton.IsEnabled = viewModel.IsVisibleGridNewelements;
            }

            if (e.PropertyName == "TagNumber")
            {
                this.tagToUndo.Text = viewModel.TagNumber;
            }

            if (e.PropertyName == "CategPreviousValues")
            {
                CategPreviousValues = viewModel.CategPreviousValues;
            }

        }
        async void SearchButton_Clicked(object sender, EventArgs e)
        {
            QueryTagsCategoriesPostTemplate categQuery = new QueryTagsCategoriesPostTemplate(CategPreviousValues);
            await categQuery.SaveCategValues(CategPreviousValues);

            // A service failure resets the whole app and returns early, skipping both the message
            // and the search bar reset.
            if (categQuery.HasServiceErrors)
            {
                ((ILumberTrackApp)Application.Current).Reset();
                return;
            }

            // If RootCategTemp or errors is null, the lifted comparison null > 0 is false, so the
            // success message is shown.
            if (categQuery?.RootCategTemp?.errors?.Count > 0) //mostrar errores
                await MessageBox.Show(categQuery.RootCategTemp.errors.FirstOrDefault()._errorMsg, false, true);
            else
                await MessageBox.Show("Changes successfully undone.", false, true);

            // Runs after either message box closes.
            SearchBar.Reset();
        }

    }
}
