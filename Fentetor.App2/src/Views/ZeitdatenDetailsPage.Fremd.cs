// Out of the build (Compile Remove): lines 15-52 and 220-225 of ZeitdatenDetailsPage.Aufbau.cs, code of another program (ClassSession, FentetorDbContext, ...).
using System;
using Fentetor.Apps.Common.Base;
using Fentetor.BusinessLayer;
using Fentetor.DatabaseLayer;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Fentetor.App2.Views
{
    public partial class ZeitdatenDetailsPage : ContentPage
    {
        public ZeitdatenDetailsPage(
            ClassFunctions functions,
            ClassSession session,
            TstammHandler Tstamm,
            Zeitbuchung Zeitbuchung,
            FentetorDbContext DbContext)
        {
            InitializeComponent();

            // The status toolbar item is added only for the Buerokraft role and never for a
            // booking whose status is Krankheit; a null status passes this check.
            if (session.Rolle == Functions.Rolle.Buerokraft &&
                Zeitbuchung.Punchingstatus != PunchingStatus.Krankheit)
            {
                var labelText = Language.Properties.Resources.Zeitdaten_Punchingstatus_InArbeit + ": ";

                // For Abstempeln the stored status text is used, otherwise the status's InArbeit
                // display text; if that is null, including when the status itself is null, the
                // fallback is the Abstempeln InArbeit text, a comma and the InArbeitArt, which
                // ends as "text, " when InArbeitArt is null too.
                labelText += (Zeitbuchung.Punchingstatus != PunchingStatus.Abstempeln
                    ? Zeitbuchung.Punchingstatus?.InArbeitDisplayStatus(Zeitbuchung.InArbeitArt)
                    : Zeitbuchung.PunchingstatusText)
                    ?? (PunchingStatus.Abstempeln.PunchingstatusToInArbeitText() + ", " + Zeitbuchung.InArbeitArt?.ToString());

                // Tapping the item pushes a PunchingstatusPopup through Rg.Plugins.Popup, handing
                // on the same functions, session, Tstamm and booking.
                this.ToolbarItems.Add(
                    new ToolbarItem
                    {
                        Text = labelText,
                        Order = ToolbarItemOrder.Primary,
                        Priority = 0,
                        Command = new Command(async () => await PopupNavigation.Instance.PushAsync(new PunchingstatusPopup(functions, session, Tstamm, Zeitbuchung))),
                        IconImageSource = functions.LocateService.LocateFile("iconiInfo24_black.png")
                    }
                );
            }
        }

        private async void ListView_OnItemTapped(object? sender, ItemTappedEventArgs e)
        {
            // Taps on items of any other type are ignored.
            if (!(e.Item is Base_ZeitdatenDetailsPage_Data item)) return;
            await OnItemTapped(item);
        }
    }
}
