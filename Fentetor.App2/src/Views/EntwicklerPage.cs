using System.Collections.Generic;
using Fentetor.App2.Resources;
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    /// <summary>
    /// Page zeigt die Entwicklerfunktionen auf einer Seite an
    /// </summary>
    public class EntwicklerPage : ContentPage
    {
        private readonly EntwicklerViewModel _entwicklerViewModel;

        /// <summary>
        /// BindingContext is set before the buttons are built, and the button list is read once.
        /// Later changes to Entwicklerfunktionen are not shown until the page is created again.
        /// </summary>
        public EntwicklerPage(EntwicklerViewModel entwicklerViewModel)
        {
            _entwicklerViewModel = entwicklerViewModel;

            Title = "Entwicklerfunktionen";
            Style = (Style)Application.Current.Resources["pageStyle"];

            // Setzen des BindingContext der Page auf das ViewModel
            BindingContext = _entwicklerViewModel;

            // Inhalt erzeugen
            InitPageContent();
        }

        /// <summary>
        /// Entwicklerfunktionen-Page aufbauen
        /// </summary>
        private void InitPageContent()
        {
            // Stack für den Content erzeugen
            var stackLayout = new StackLayout();

            // Button-UIs aus Liste generieren
            foreach (var buttonLabel in _entwicklerViewModel.Entwicklerfunktionen)
            {
                // Item1 is the button text and Item2 is the command it runs. An empty list leaves
                // the page blank.
                var button = new Button
                {
                    Command = buttonLabel.Item2,
                    Text = buttonLabel.Item1,
                    IsEnabled = true,
                    Style = (Style) Application.Current.Resources["buttonStyle"]
                };
                stackLayout.Children.Add(button);
            }

            // Scroll-View, falls groesser als Bildschirm
            var myContent = new ScrollView
            {
                Content = stackLayout
            };

            // Wert an Page zurueckgeben
            Content = myContent;
        }
    }
}
