/*
 * Derives a content page that keeps the app interface and a settings view model, received at
 * construction, in private read-only fields. It sets no title, style, binding context or content
 * of its own.
 */
using Fentetor.Apps.Common.Interfaces.App;
using Fentetor.Apps.Common.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Fentetor.App2.Functions;
using Fentetor.App2.ViewModels;
using Fentetor.Apps.Common.Helper;

namespace Fentetor.App2.Views
{
    public class EinstellungenUserPageBase : ContentPage
    {
        private readonly IApp _app;
        private readonly EinstellungenViewModelBase _einstellungenEditViewModel;

        public EinstellungenUserPageBase(IApp app, EinstellungenViewModelBase einstellungenEditViewModel)
        {
            _app = app;
            _einstellungenEditViewModel = einstellungenEditViewModel;
        }
    }
}
