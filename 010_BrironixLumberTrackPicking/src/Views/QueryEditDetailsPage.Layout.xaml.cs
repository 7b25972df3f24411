/*
 * Builds the page's whole visual tree in code. A template selector choosing among lumber, volume
 * and attribute item templates is stored in Resources and drives the list's rows. Three header
 * grids share row 0 of the content grid: the attribute header starts hidden, and the others follow
 * the bound IsVisibleLabelsVolume and IsVisibleLabelsLumber flags.
 */
using Brironix.LumberTrack.Common.UI.Controls;
using Brironix.LumberTrack.Common.UI.Converters;
using Brironix.LumberTrack.Picking.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brironix.LumberTrack.Picking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QueryEditDetailsPage : Brironix.LumberTrack.Common.UI.Controls.HHStatusBarContentPage
    {
        private ToolbarItem addIcon;
        private Label lengthLabelAttr;
        private Label piecesLabelAttr;
        private Label lengthLabel;
        private Label gradeLabel;
        private Label piecesLabel;
        private Label widthLabel;
        private Label lengthLabelVol;
        private Label gradeLabelVol;
        private Label piecesLabelVol;
        private PickingList TagDetailsList;

        public QueryEditDetailsPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var textFontSizeScreenConverter = new TextFontSizeScreenConverter();

            var lumberType = CreateDetailTemplate();
            var volumeType = new DataTemplate(LoadVolumeTypeTemplate);
            var lumberAndRAttributeType = CreateDetailItemTemplate();

            var editTagDetailTemplateSelector = new EditTagDetailTemplateSelector
            {
                LumberType = lumberType,
                VolumeType = volumeType,
                AttributeType = lumberAndRAttributeType
            };

            Resources = new ResourceDictionary
            {
                { "TextFontSizeScreenConverter", textFontSizeScreenConverter },
                { "PaddingSizeScreenConverter", new PaddingSizeScreenConverter() },
                { "AlternateCellColorListView", new AlternateCellColorListViewConverter() },
                { "AlternateCellColorContent", new AlternateCellColorListViewContentConverter() },
                { "AlternateCellColorContentNegate", new AlternateCellNegateColorListViewContentConverter() },
                { "lumberType", lumberType },
                { "volumeType", volumeType },
                { "lumberAndRAttributeType", lumberAndRAttributeType },
                { "editTagDetailTemplateSelector", editTagDetailTemplateSelector }
            };

            addIcon = new ToolbarItem
            {
                Text = "",
                Order = ToolbarItemOrder.Primary,
                Icon = "add.png"
            };
            ToolbarItems.Add(addIcon);

            var rootGrid = new Grid
            {
                Padding = new Thickness(1),
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);

            var topRow = new RowDefinition();
            topRow.SetBinding(RowDefinition.HeightProperty, CreateScreenSizeBinding(textFontSizeScreenConverter, "1"));
            rootGrid.RowDefinitions.Add(topRow);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var bottomRow = new RowDefinition();
            bottomRow.SetBinding(RowDefinition.HeightProperty, CreateScreenSizeBinding(textFontSizeScreenConverter, "1"));
            rootGrid.RowDefinitions.Add(bottomRow);

            var leftColumn = new ColumnDefinition();
            leftColumn.SetBinding(ColumnDefinition.WidthProperty, CreateScreenSizeBinding(textFontSizeScreenConverter, "0.5"));
            rootGrid.ColumnDefinitions.Add(leftColumn);
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var rightColumn = new ColumnDefinition();
            rightColumn.SetBinding(ColumnDefinition.WidthProperty, CreateScreenSizeBinding(textFontSizeScreenConverter, "0.5"));
            rootGrid.ColumnDefinitions.Add(rightColumn);

            var contentGrid = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentGrid, 1);
            Grid.SetColumn(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Header for attribute based details
            var attributeHeader = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.End,
                IsVisible = false
            };
            Grid.SetRow(attributeHeader, 0);
            Grid.SetColumn(attributeHeader, 0);
            attributeHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            attributeHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            attributeHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lengthLabelAttr = CreateHeaderLabel(textFontSizeScreenConverter, 0);
            lengthLabelAttr.Text = "Length";
            attributeHeader.Children.Add(lengthLabelAttr);

            piecesLabelAttr = CreateHeaderLabel(textFontSizeScreenConverter, 1);
            piecesLabelAttr.SetBinding(Label.TextProperty, "UnitField");
            attributeHeader.Children.Add(piecesLabelAttr);

            contentGrid.Children.Add(attributeHeader);

            // Header for volume details
            var volumeHeader = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(volumeHeader, 0);
            Grid.SetColumn(volumeHeader, 0);
            volumeHeader.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLabelsVolume");
            volumeHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            volumeHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            volumeHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            volumeHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });

            lengthLabel = CreateHeaderLabel(textFontSizeScreenConverter, 0);
            lengthLabel.Text = "Length";
            volumeHeader.Children.Add(lengthLabel);

            gradeLabel = CreateHeaderLabel(textFontSizeScreenConverter, 1);
            gradeLabel.Text = "Grade";
            volumeHeader.Children.Add(gradeLabel);

            piecesLabel = CreateHeaderLabel(textFontSizeScreenConverter, 2);
            piecesLabel.SetBinding(Label.TextProperty, "UnitField");
            volumeHeader.Children.Add(piecesLabel);

            contentGrid.Children.Add(volumeHeader);

            // Header for lumber details
            var lumberHeader = new Grid
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(lumberHeader, 0);
            Grid.SetColumn(lumberHeader, 0);
            lumberHeader.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLabelsLumber");
            lumberHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            lumberHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            lumberHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            lumberHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            lumberHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });

            widthLabel = CreateHeaderLabel(textFontSizeScreenConverter, 0);
            widthLabel.SetBinding(Label.TextProperty, "PcsSizeLabel");
            lumberHeader.Children.Add(widthLabel);

            lengthLabelVol = CreateHeaderLabel(textFontSizeScreenConverter, 1);
            lengthLabelVol.Text = "Length";
            lumberHeader.Children.Add(lengthLabelVol);

            gradeLabelVol = CreateHeaderLabel(textFontSizeScreenConverter, 2);
            gradeLabelVol.Text = "Grade";
            lumberHeader.Children.Add(gradeLabelVol);

            piecesLabelVol = CreateHeaderLabel(textFontSizeScreenConverter, 3);
            piecesLabelVol.SetBinding(Label.TextProperty, "UnitField");
            lumberHeader.Children.Add(piecesLabelVol);

            contentGrid.Children.Add(lumberHeader);

            TagDetailsList = new PickingList
            {
                VerticalOptions = LayoutOptions.Start,
                ItemTemplate = editTagDetailTemplateSelector
            };
            Grid.SetRow(TagDetailsList, 1);
            Grid.SetColumn(TagDetailsList, 0);
            TagDetailsList.SetBinding(ListView.ItemsSourceProperty, new Binding("TagsDetailList", BindingMode.TwoWay));
            contentGrid.Children.Add(TagDetailsList);

            rootGrid.Children.Add(contentGrid);

            Content = rootGrid;
        }

        /// <summary>
        /// The path "." binds to the source itself, so the converter receives the given value, such
        /// as "1" or "0.5", with the parameter "false".
        /// </summary>
        private static Binding CreateScreenSizeBinding(IValueConverter converter, object source)
        {
            return new Binding(".", converter: converter, converterParameter: "false", source: source);
        }

        private static Label CreateHeaderLabel(IValueConverter fontSizeConverter, int column)
        {
            var label = new Label
            {
                Style = Application.Current.Resources["lblLargeStyle"] as Style,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            // The source here is the literal string "this.FontSize", passed through the same
            // converter as the grid sizes.
            label.SetBinding(Label.FontSizeProperty, CreateScreenSizeBinding(fontSizeConverter, "this.FontSize"));
            return label;
        }
    }
}
