using System.Linq;
using Fentetor.App2.Functions;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Controls;
using Fentetor.Apps.Common.Helper;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public partial class FormularMaterialBearbeitenPage
    {
        /// <summary>
        /// Builds one field per configured column, in the order of the column setup, bound to the
        /// view model's Zeile; columns without a case add no field.
        /// </summary>
        private void InitializeComponent()
        {
            Title = AppResources.FormularMaterialBearbeiten;

            var container = new StackLayout
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };

            foreach (SpaltenKonfigItem konfig in _viewModel.SpaltenKonfig)
            {
                var bindingKey = "Zeile." + konfig.Binding;
                switch (konfig.Name)
                {
                    case "Mengeneinheit":

                        GuiFunctions.AddPickerItemMitLabel(konfig.Label, _viewModel.Mengeneinheitenliste.ToList(), bindingKey, null, container.Children);
                        break;

                    case "Material":
                    case "Artikelnummer":
                    case "Text1":
                    case "Text2":
                    case "Text3":
                    case "Text4":
                    case "Text5":

                        GuiFunctions.AddEntryMitLabel(konfig.Label, bindingKey, Keyboard.Text, false, "", null, container.Children);
                        break;

                    case "Menge":
                    case "Verkaufspreis":
                    case "RabattInProzent":
                    case "Zahl1":
                    case "Zahl2":
                    case "Zahl3":

                        GuiFunctions.AddNumericEntryMitLabel(konfig.Label, bindingKey, true, false, "", new DecimalSeperatorConverter(), container.Children);
                        break;

                    case "Check1":
                    case "Check2":

                        GuiFunctions.AddCheckboxMitTitel(konfig.Label, bindingKey, false, new JaNeinString2BoolConverter(), container.Children);
                        break;
                }
            }

            var buttonOk = new EnhancedButton
            {
                Style = (Style)Application.Current.Resources["buttonStyle"],
                ImageSource = "check",
                Text = AppResourcesCommon.ButtonUebernehmen
            };
            buttonOk.Clicked += OnUbernehmenClicked;
            container.Children.Add(buttonOk);

            Content = new ScrollView { Content = container };
        }
    }
}
