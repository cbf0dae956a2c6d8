/*
 * Shows a form for editing one material entry, filled from the given search model. The constructor
 * builds the XAML view and then starts loading without awaiting it, so the page appears before any
 * data is in place. Init fetches the unit classes, cost centres and assortments from
 * WorkflowKopfHandler on a thread-pool thread. It then switches to the main thread to set the
 * selected bindable values, the quantity and the label. The abort button only navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentetor.App2.Handler;
using Fentetor.BusinessLayer;
using Fentetor.BusinessLayer.ComboModels;
using Fentetor.BusinessLayer.KopfModels;
using Fentetor.BusinessLayer.Models;
using Fentetor.BusinessLayer.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fentetor.App2.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularMaterialBearbeitenPage : ContentPage
    {
        #region Unterklassen
        /// <summary>
        /// Filled by Init on a background thread, so it stays null until loading finishes.
        /// </summary>
        public IList<Unterklasse> AlleUnterklassen { get; set; }
        #endregion
        #region Kostenstellen
        public IList<Kostenstelle> AlleKostenstellen { get; set; }
        #endregion
        #region Sortiments
        public IList<Sortiment> AlleSortimente { get; set; }
        #endregion

        #region Konstruktoren
        public FormularMaterialBearbeitenPage(SuchModel model)
        {
            InitializeComponent();
            DoIt(model);
        }

        /// <summary>
        /// Being async void lets the constructor start the load; the await only moves Init off the
        /// UI thread.
        /// </summary>
        private async void DoIt(SuchModel model)
        {
            await Task.Run(() => Init(model));
        }

        private void Init(SuchModel model)
        {
            // Only plain properties are set here, because this runs on a thread-pool thread and
            // must not touch controls.
            AlleUnterklassen = WorkflowKopfHandler.GetAlleUnterklassen().ToList();
            AlleKostenstellen = WorkflowKopfHandler.GetAlleKostenStellen().ToList();
            AlleSortimente = WorkflowKopfHandler.GetAlleSortimente().ToList();

            // BeginInvokeOnMainThread queues the block and returns at once, so Init can end before
            // these values are set.
            Device.BeginInvokeOnMainThread(() =>
            {
            // FirstOrDefault yields null when nothing matches, so that property stays null; the
            // model's Revier is compared with each Kostenstelle code.
            Kostenstelle= WorkflowKopfHandler.GetAlleKostenStellen().FirstOrDefault(x => x.Kostenstelle == model.Revier);
            Unterklasse= WorkflowKopfHandler.GetAlleUnterklassen().FirstOrDefault(x =>x.Unterklasse == model.Unterklasse);
            Sortiment= WorkflowKopfHandler.GetAlleSortimente().FirstOrDefault(x=>x.Sortimentsnummer == model.Sortimentsnummer);

            MengenEntry.Value = (double)model.Menge;

            // For Bezeichnung "Holz" and Buchungsart "B" the text becomes "Holz (B)".
            BezeichnungEntry.Text = $"{model.Bezeichnung} ({model.Buchungsart})";
            });
        }
        #endregion

        #region BindingProperties

        #region Kostenstelle
        /// <summary>
        /// A bindable property, so XAML bindings are told when Init assigns it.
        /// </summary>
        public static readonly BindableProperty KostenstelleProperty = BindableProperty.Create(nameof(Kostenstelle), typeof(Kostenstelle), typeof(FormularMaterialBearbeitenPage));

        public Kostenstelle Kostenstelle
        {
            get => (Kostenstelle)GetValue(KostenstelleProperty);
            set => SetValue(KostenstelleProperty, value);
        }
        #endregion
        #region Unterklasse
        public static readonly BindableProperty UnterklasseProperty = BindableProperty.Create(nameof(Unterklasse), typeof(Unterklasse), typeof(FormularMaterialBearbeitenPage));

        public Unterklasse Unterklasse
        {
            get => (Unterklasse)GetValue(UnterklasseProperty);
            set => SetValue(UnterklasseProperty, value);
        }
        #endregion
        #region Sortiment
        public static readonly BindableProperty SortimentProperty = BindableProperty.Create(nameof(Sortiment), typeof(Sortiment), typeof(FormularMaterialBearbeitenPage));

        public Sortiment Sortiment
        {
            get => (Sortiment)GetValue(SortimentProperty);
            set => SetValue(SortimentProperty, value);
        }
        #endregion

        #endregion

        private async void AbortButton_Clicked(object sender, EventArgs e)
        {
            // ".." pops one level of Shell navigation and saves nothing.
            await Shell.Current.GoToAsync("..");
        }
    }
}
