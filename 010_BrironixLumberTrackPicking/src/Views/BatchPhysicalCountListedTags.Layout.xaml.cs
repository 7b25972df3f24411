/*
 * Builds the physical count page in code: a header showing PCNumber and Location, sub-location and
 * tag scan fields, and a list that uses tagged or non-tag row templates.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Picking.Views
{
    public partial class BatchPhysicalCountListedTags : HHStatusBarContentPage
    {
        /// <summary>
        /// Outer rows, side columns and font sizes share one converter, each bound with parameter
        /// "false" to a literal string as its source.
        /// </summary>
        private void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();
            Func<string, Binding> screenSizeBinding = source =>
                new Binding(".", converter: textFontSizeScreenConverter, converterParameter: "false", source: source);

            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("TextFontSizeScreenConverter", textFontSizeScreenConverter);
            resources.Add("PaddingSizeScreenConverter", new PaddingSizeScreenConverter());
            resources.Add("AlternateCellColorListView", new AlternateCellColorListViewConverter());
            resources.Add("AlternateCellColorContent", new AlternateCellColorListViewContentConverter());
            resources.Add("AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter());

            var taggedLoader = new TaggedDataTemplate();
            var taggedTemplate = new DataTemplate(taggedLoader.LoadDataTemplate);
            taggedLoader.parentValues = new object[] { taggedTemplate, resources, this };
            taggedLoader.root = this;
            resources.Add("tagged", taggedTemplate);

            var nonTagLoader = new NonTagDataTemplate();
            var nonTagTemplate = new DataTemplate(nonTagLoader.LoadDataTemplate);
            nonTagLoader.parentValues = new object[] { nonTagTemplate, resources, this };
            nonTagLoader.root = this;
            resources.Add("nonTag", nonTagTemplate);

            var physicalCountDataTemplateSelector = new PhysicalCountDataTemplateSelector();
            physicalCountDataTemplateSelector.NonTag = nonTagTemplate;
            physicalCountDataTemplateSelector.Tagged = taggedTemplate;
            resources.Add("physicalCountDataTemplateSelector", physicalCountDataTemplateSelector);

            SetBinding(TitleProperty, new Binding("Title"));

            var largeLabelStyle = (Style)Application.Current.Resources["lblLargeStyle"];

            var mainGrid = new Grid();
            mainGrid.Padding = new Thickness(0);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.RowSpacing = 0;

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, screenSizeBinding("3"));
            mainGrid.RowDefinitions.Add(topRow);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, screenSizeBinding("3"));
            mainGrid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, screenSizeBinding("1"));
            mainGrid.ColumnDefinitions.Add(leftColumn);
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, screenSizeBinding("1"));
            mainGrid.ColumnDefinitions.Add(rightColumn);

            // Header with the count number and location
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 1);
            Grid.SetColumn(headerGrid, 1);
            headerGrid.Padding = new Thickness(0);
            headerGrid.BackgroundColor = (Color)Application.Current.Resources["CepicorTeal"];
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var pcGrid = new Grid();
            Grid.SetRow(pcGrid, 0);
            Grid.SetColumn(pcGrid, 0);
            pcGrid.Margin = new Thickness(10);
            pcGrid.ColumnSpacing = 0;
            pcGrid.HorizontalOptions = LayoutOptions.Start;
            pcGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pcGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            pcGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            pcLabelTitle = new Label();
            Grid.SetRow(pcLabelTitle, 0);
            Grid.SetColumn(pcLabelTitle, 0);
            pcLabelTitle.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
            pcLabelTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
            pcLabelTitle.Style = largeLabelStyle;
            pcLabelTitle.Text = "PC: ";
            pcLabelTitle.TextColor = Color.White;
            pcGrid.Children.Add(pcLabelTitle);

            pcValuetitle = new Label();
            Grid.SetRow(pcValuetitle, 0);
            Grid.SetColumn(pcValuetitle, 1);
            pcValuetitle.FontAttributes = FontAttributes.Bold;
            pcValuetitle.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
            pcValuetitle.HorizontalOptions = LayoutOptions.FillAndExpand;
            pcValuetitle.Style = largeLabelStyle;
            pcValuetitle.SetBinding(Label.TextProperty, new Binding("PCNumber"));
            pcValuetitle.TextColor = Color.White;
            pcGrid.Children.Add(pcValuetitle);

            headerGrid.Children.Add(pcGrid);

            var locGrid = new Grid();
            Grid.SetRow(locGrid, 0);
            Grid.SetColumn(locGrid, 1);
            locGrid.Margin = new Thickness(10);
            locGrid.ColumnSpacing = 0;
            locGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            locGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            locGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            locLabelTitle = new Label();
            Grid.SetRow(locLabelTitle, 0);
            Grid.SetColumn(locLabelTitle, 0);
            locLabelTitle.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
            locLabelTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
            locLabelTitle.Style = largeLabelStyle;
            locLabelTitle.Text = "Loc: ";
            locLabelTitle.TextColor = Color.White;
            locGrid.Children.Add(locLabelTitle);

            locValueTitle = new Label();
            Grid.SetRow(locValueTitle, 0);
            Grid.SetColumn(locValueTitle, 1);
            locValueTitle.FontAttributes = FontAttributes.Bold;
            locValueTitle.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
            locValueTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
            locValueTitle.Style = largeLabelStyle;
            locValueTitle.SetBinding(Label.TextProperty, new Binding("Location"));
            locValueTitle.TextColor = Color.White;
            locGrid.Children.Add(locValueTitle);

            headerGrid.Children.Add(locGrid);
            mainGrid.Children.Add(headerGrid);

            // Sub-location and tag scanning
            var scanGrid = new Grid();
            Grid.SetRow(scanGrid, 2);
            Grid.SetColumn(scanGrid, 1);
            scanGrid.Padding = new Thickness(0);
            scanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scanGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            labelSubLoc = new Label();
            Grid.SetRow(labelSubLoc, 0);
            Grid.SetColumn(labelSubLoc, 0);
            labelSubLoc.Margin = new Thickness(0, 10, 0, 5);
            labelSubLoc.FontAttributes = FontAttributes.Bold;
            labelSubLoc.SetBinding(Label.FontSizeProperty, screenSizeBinding("this.FontSize"));
            labelSubLoc.HorizontalOptions = LayoutOptions.FillAndExpand;
            labelSubLoc.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTagged"));
            labelSubLoc.Style = largeLabelStyle;
            labelSubLoc.Text = "SubLoc:";
            labelSubLoc.VerticalOptions = LayoutOptions.CenterAndExpand;
            scanGrid.Children.Add(labelSubLoc);

            entrySubLocValue = new HHIconEntry();
            Grid.SetRow(entrySubLocValue, 0);
            Grid.SetColumn(entrySubLocValue, 1);
            Grid.SetColumnSpan(entrySubLocValue, 2);
            entrySubLocValue.Margin = new Thickness(0, 10, 0, 5);
            entrySubLocValue.Keyboard = Keyboard.Text;
            entrySubLocValue.Completed += EntrySubLocValue_Completed;
            entrySubLocValue.SetBinding(HHIconEntry.FontSizeProperty, screenSizeBinding("this.FontSize"));
            entrySubLocValue.HorizontalOptions = LayoutOptions.FillAndExpand;
            entrySubLocValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTagged"));
            entrySubLocValue.SetValue(HHIconEntry.PlaceholderProperty, "Value");
            entrySubLocValue.SetBinding(HHIconEntry.TextProperty, new Binding("SubLocValue", BindingMode.TwoWay));
            entrySubLocValue.VerticalOptions = LayoutOptions.CenterAndExpand;
            scanGrid.Children.Add(entrySubLocValue);

            entryScanTag = new HHScanEntry();
            Grid.SetRow(entryScanTag, 1);
            Grid.SetColumn(entryScanTag, 0);
            Grid.SetColumnSpan(entryScanTag, 2);
            entryScanTag.SetBinding(HHScanEntry.FontSizeProperty, screenSizeBinding("this.FontSize"));
            entryScanTag.HorizontalOptions = LayoutOptions.FillAndExpand;
            entryScanTag.SetValue(HHScanEntry.PlaceholderProperty, "Scan a Tag #");
            entryScanTag.VerticalOptions = LayoutOptions.CenterAndExpand;
            scanGrid.Children.Add(entryScanTag);

            GoButton = new HHButton();
            Grid.SetRow(GoButton, 1);
            Grid.SetColumn(GoButton, 2);
            GoButton.Margin = new Thickness(5);
            GoButton.SetValue(Button.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, GoButton));
            GoButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            GoButton.Style = (Style)Application.Current.Resources["ButtonSecondaryEnabled"];
            GoButton.SetValue(Button.TextProperty, "Go");
            scanGrid.Children.Add(GoButton);

            mainGrid.Children.Add(scanGrid);

            // Counted tags
            TagsList = new PickingList();
            Grid.SetRow(TagsList, 3);
            Grid.SetColumn(TagsList, 1);
            TagsList.HorizontalOptions = LayoutOptions.FillAndExpand;
            TagsList.ItemTemplate = physicalCountDataTemplateSelector;
            TagsList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("TagsInfo", BindingMode.TwoWay));
            TagsList.VerticalOptions = LayoutOptions.FillAndExpand;
            mainGrid.Children.Add(TagsList);

            Content = mainGrid;
        }
    }
}
