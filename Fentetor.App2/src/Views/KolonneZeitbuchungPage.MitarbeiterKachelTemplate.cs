/*
 * Gives the page a shared item template that builds a new MitarbeiterKachelControl for each
 * rendered item.
 */
using Fentetor.App2.Controls;
using Fentetor.BusinessLayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    public partial class KolonneZeitbuchungPage : ContentPage
    {
        /// <summary>
        /// Created once per page, while the lambda runs again for every item.
        /// </summary>
        private DataTemplate MitarbeiterKachelTemplate { get; } =
            new DataTemplate(() => new MitarbeiterKachelControl());
    }
}
