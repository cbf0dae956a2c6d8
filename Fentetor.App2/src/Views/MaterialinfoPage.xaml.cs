/*
 * Shows read-only details of the material currently selected in the material tree view model, as a
 * scrollable two-column grid. The constructor takes the material and its service from that view
 * model, makes the material the binding context and then builds the grid once. Each optional
 * detail becomes a heading-plus-value pair only if the material has a value for it at construction
 * time, so later changes to the material never add or remove rows.
 */
using Xamarin.Forms;
using Fentetor.App2.Services;
using Fentetor.Apps.Common;
using Fentetor.Apps.Common.Helper;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.App2.ViewModels;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.DatabaseLayer.SQLite.DBSchema;
using Rg.Plugins.Popup.Services;
using Fentetor.App2.Resources;

namespace Fentetor.App2.Views
{
    public partial class MaterialinfoPage : ContentPage
    {
        /// <summary>
        /// Captured once from the view model's current selection; the page keeps showing this
        /// material even if the selection changes afterwards.
        /// </summary>
        private readonly IMaterial _material;
        /// <summary>
        /// Used only to turn the material's standard unit id into its display shortcut.
        /// </summary>
        private readonly MaterialService _materialService;
        
        public MaterialinfoPage(MaterialBaumViewModel baumViewModel)
        {
            Title = AppResources.Materialinfo;
            Style = (Style)Application.Current.Resources["pageStyle"];
            
            _materialService = baumViewModel.MaterialService;
            _material = baumViewModel.GewaehltesMaterial;

            // The bound labels created in InitGui resolve their property paths, such as "Nummer"
            // or "Langtext", against this material.
            BindingContext = _material;
            
            InitGui();
        }
        
        private void InitGui()
        {
            #region MainGrid
            
            // The star column takes the remaining width and the auto column only as much as its
            // content needs.
            var mainGrid = new Grid
            {
                BackgroundColor = FentetorStyle.FarbeHintergrundPage,
                Margin = new Thickness(FentetorStyle.AbstandGlobalLinks, 0, FentetorStyle.AbstandGlobalRechts, 0)
            };
            
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});
            
            #endregion
            
            GuiFunctions.AddRowBezeichnung("Bezeichnung", mainGrid);

            if (!string.IsNullOrWhiteSpace(_material.Nummer))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelNummer),
                    GuiFunctions.CreateLabelBinding("Nummer"),
                    mainGrid);
            }
            
            // The is-pattern only gives the newly wrapped typed id a name; the actual condition is
            // HasValue.
            if (_material.StandardeinheitId.HasValue && new EinheitId(_material.StandardeinheitId.Value) is EinheitId standardeinheitId)
            {
                // This value is looked up once and set as plain text, unlike the bound rows, so it
                // won't follow later changes to the unit.
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelEinheitkuerzel),
                    GuiFunctions.CreateLabel(_materialService.GetEinheitkuerzel(standardeinheitId)),
                    mainGrid);
            }
            
            // Only null or empty text is skipped here, so a whitespace-only description still gets
            // a row, unlike the number check above.
            if(!string.IsNullOrEmpty(_material.Langtext))
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelBeschreibung),
                    GuiFunctions.CreateLabelBinding("Langtext"),
                    mainGrid);
            }

            // A price of exactly zero, for example 0.00, hides the row, while any non-zero amount,
            // including a negative one, shows it.
            if (_material.Einkaufspreis != 0m)
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelEinkaufspreis),
                    GuiFunctions.CreateLabelBinding("Einkaufspreis"),
                    mainGrid);
            }
            
            if (_material.Verkaufspreis != 0)
            {
                GuiFunctions.AddTwoViewsVertical(GuiFunctions.CreateLabelTextFett(AppResources.LabelVerkaufspreis),
                    GuiFunctions.CreateLabelBinding("Verkaufspreis"),
                    mainGrid);
            }

            // Wrapping the grid lets long descriptions scroll instead of being cut off.
            Content = new ScrollView {Content = mainGrid};
        }
    }
}
