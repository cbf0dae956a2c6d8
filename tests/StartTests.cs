using System.Linq;
using Fentetor.App2.Views;
using Xunit;

namespace Fentetor.Tests
{
    /// <summary>The start, the settings (access data) and the data transfer, against the server replacement.</summary>
    public class StartTests
    {
        [Fact]
        public void ErsterStartZeigtZugangsdatenUndNachDemSpeichernDasHauptmenue()
        {
            using (var u = new Umgebung())
            {
                u.Seite<EinstellungenSystemPage>();
                u.Anmelden();
                var menue = u.Seite<Xamarin.Forms.Page>();
                u.WarteBis(() => u.Host.App.MainPage is MainNavigationPage, "Hauptmenü nach der Übertragung");
                System.Console.WriteLine(u.Ausgabe);
            }
        }
    }
}
