/*
 * Builds the page's layout in code: toolbar buttons bound to view-model commands, a column header
 * and a material list bound to MaterialienGuiItems with phone or tablet item templates.
 */
using Check = Fentetor.Utils.Check;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fentetor.Apps.Common;
using Fentetor.DatabaseLayer.Common;
using Fentetor.App2.ViewModels;
using Fentetor.App2.Functions;

namespace Fentetor.App2.Views
{
    public partial class FormularMaterialeingabePage : ContentPage
    {
        private ToolbarItem MaterialUbernahmeButton;
        private ToolbarItem ScanButton;
        private CollectionView MaterialCollection;

        private static string Translate(string key)
        {
            // Returns the translated text for the key, cast to a string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new FentetorStyleXaml());
            resources.Add("RabattEingegeben2VisibleConverter", new RabattEingegeben2VisibleConverter());

            var tabletTemplate = new DataTemplate(LoadTabletDataTemplate);
            resources.Add("TabletTemplate", tabletTemplate);
            var phoneTemplate = new DataTemplate(LoadPhoneDataTemplate);
            resources.Add("PhoneTemplate", phoneTemplate);
            resources.Add("DataTemplateSelector", new PhoneTabletDataTemplateSelector {
                PhoneDataTemplate = phoneTemplate,
                TabletDataTemplate = tabletTemplate });

            this.Resources = resources;
            this.BackgroundColor = Color.White;
            this.Title = Translate("FormularMaterialBearbeiten");

            MaterialUbernahmeButton = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Priority = 0,
                IconImageSource = "materialliste.png",
                StyleId = "MaterialUbernahmeButton"
            };
            MaterialUbernahmeButton.SetBinding(MenuItem.CommandProperty, "AuswahlCommand");
            ToolbarItems.Add(MaterialUbernahmeButton);

            var addButton = new ToolbarItem
            {
                IconImageSource = "button_plus_weiss.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 1
            };
            addButton.SetBinding(MenuItem.CommandProperty, "HinzufuegenCommand");
            ToolbarItems.Add(addButton);

            ScanButton = new ToolbarItem
            {
                IconImageSource = "button_qrcode_weiss.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 2,
                StyleId = "ScanButton"
            };
            ScanButton.SetBinding(MenuItem.CommandProperty, "ScanCommand");
            ToolbarItems.Add(ScanButton);

            var doneButton = new ToolbarItem
            {
                Text = Translate("FormularTabelleneingabeFertig"),
                Order = ToolbarItemOrder.Primary,
                Priority = 3
            };
            doneButton.SetBinding(MenuItem.CommandProperty, "FertigCommand");
            ToolbarItems.Add(doneButton);

            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            var headerGrid = new Grid
            {
                RowSpacing = 1,
                Padding = new Thickness(10, 0),
                BackgroundColor = (Color)resources["FarbeHintergrundLabel"]
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var positionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                FontSize = smallFontSize,
                Text = Translate("FormularMaterialPosition")
            };
            Grid.SetRow(positionLabel, 0);
            Grid.SetColumn(positionLabel, 0);
            headerGrid.Children.Add(positionLabel);

            var quantityLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = smallFontSize,
                Text = Translate("FormularMaterialAnzahl")
            };
            Grid.SetRow(quantityLabel, 0);
            Grid.SetColumn(quantityLabel, 1);
            headerGrid.Children.Add(quantityLabel);

            var descriptionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontAttributes = FontAttributes.Bold,
                FontSize = smallFontSize,
                Text = Translate("FormularMaterialBezeichnung")
            };
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 2);
            headerGrid.Children.Add(descriptionLabel);

            var header = new StackLayout { Spacing = 0 };
            header.Children.Add(headerGrid);
            header.Children.Add(new StackLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 1
            });

            var emptyLayout = new StackLayout();
            emptyLayout.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("MaterialbuchungEmptyView")
            });

            MaterialCollection = new CollectionView
            {
                SelectionMode = SelectionMode.None,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = (DataTemplate)resources["DataTemplateSelector"],
                EmptyView = new ContentView { Content = emptyLayout },
                StyleId = "MaterialCollection"
            };
            MaterialCollection.SetBinding(ItemsView.ItemsSourceProperty, "MaterialienGuiItems");

            var root = new StackLayout();
            root.Children.Add(header);
            root.Children.Add(MaterialCollection);

            this.Content = root;
        }
    }
}
