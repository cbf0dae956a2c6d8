namespace Fentetor.Apps.Common.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResourcesCommon {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResourcesCommon() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fentetor.Apps.Common.Resources.AppResourcesCommon", typeof(AppResourcesCommon).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AlleMitarbeiterFeierabend {
            get {
                return ResourceManager.GetString("AlleMitarbeiterFeierabend", resourceCulture);
            }
        }
        
        public static string AuftragAuswaehlenKeineVorhanden {
            get {
                return ResourceManager.GetString("AuftragAuswaehlenKeineVorhanden", resourceCulture);
            }
        }
        
        public static string AuftragAuswaehlenTitel {
            get {
                return ResourceManager.GetString("AuftragAuswaehlenTitel", resourceCulture);
            }
        }
        
        public static string AuftragNichtAngegeben {
            get {
                return ResourceManager.GetString("AuftragNichtAngegeben", resourceCulture);
            }
        }
        
        public static string AuftragsauswahlOeffnenFehler {
            get {
                return ResourceManager.GetString("AuftragsauswahlOeffnenFehler", resourceCulture);
            }
        }
        
        public static string AuftragsbaumAuswahlFehler {
            get {
                return ResourceManager.GetString("AuftragsbaumAuswahlFehler", resourceCulture);
            }
        }
        
        public static string AuftragUnbekannt {
            get {
                return ResourceManager.GetString("AuftragUnbekannt", resourceCulture);
            }
        }

        public static string BeendenBestaetigen {
            get {
                return ResourceManager.GetString("BeendenBestaetigen", resourceCulture);
            }
        }

        public static string Bemerkung {
            get {
                return ResourceManager.GetString("Bemerkung", resourceCulture);
            }
        }

        public static string BenutzereinstellungenTitel {
            get {
                return ResourceManager.GetString("BenutzereinstellungenTitel", resourceCulture);
            }
        }
        
        public static string ButtonJa {
            get {
                return ResourceManager.GetString("ButtonJa", resourceCulture);
            }
        }
        
        public static string ButtonLoeschen {
            get {
                return ResourceManager.GetString("ButtonLoeschen", resourceCulture);
            }
        }
        
        public static string ButtonNein {
            get {
                return ResourceManager.GetString("ButtonNein", resourceCulture);
            }
        }
        
        public static string ButtonOK {
            get {
                return ResourceManager.GetString("ButtonOK", resourceCulture);
            }
        }
        
        public static string ButtonSpeichern {
            get {
                return ResourceManager.GetString("ButtonSpeichern", resourceCulture);
            }
        }
        
        public static string ButtonUebernehmen {
            get {
                return ResourceManager.GetString("ButtonUebernehmen", resourceCulture);
            }
        }
        
        public static string ButtonVerwerfen {
            get {
                return ResourceManager.GetString("ButtonVerwerfen", resourceCulture);
            }
        }
        
        public static string ButtonZurueck {
            get {
                return ResourceManager.GetString("ButtonZurueck", resourceCulture);
            }
        }
        
        public static string DatenuebertragungAnwesenheitsliste {
            get {
                return ResourceManager.GetString("DatenuebertragungAnwesenheitsliste", resourceCulture);
            }
        }
        
        public static string DatenuebertragungBeendet {
            get {
                return ResourceManager.GetString("DatenuebertragungBeendet", resourceCulture);
            }
        }
        
        public static string DatenuebertragungDatenSynchronisiert {
            get {
                return ResourceManager.GetString("DatenuebertragungDatenSynchronisiert", resourceCulture);
            }
        }
        
        public static string DatenuebertragungEingabedatenGesendet {
            get {
                return ResourceManager.GetString("DatenuebertragungEingabedatenGesendet", resourceCulture);
            }
        }
        
        public static string DatenuebertragungErfassungsdatenEmpfangen {
            get {
                return ResourceManager.GetString("DatenuebertragungErfassungsdatenEmpfangen", resourceCulture);
            }
        }
        
        public static string DatenuebertragungErfassungsdatenGesendet {
            get {
                return ResourceManager.GetString("DatenuebertragungErfassungsdatenGesendet", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerDatenbankSpeichern {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerDatenbankSpeichern", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerFirmaUnbekannt {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerFirmaUnbekannt", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerKeineVerbindung {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerKeineVerbindung", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerKommunikation {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerKommunikation", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerServerNichtErreichbar {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerServerNichtErreichbar", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerUnbekannt {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerUnbekannt", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFehlerZugangsdaten {
            get {
                return ResourceManager.GetString("DatenuebertragungFehlerZugangsdaten", resourceCulture);
            }
        }
        
        public static string DatenuebertragungFertig {
            get {
                return ResourceManager.GetString("DatenuebertragungFertig", resourceCulture);
            }
        }
        
        public static string DatenuebertragungKeineFotos {
            get {
                return ResourceManager.GetString("DatenuebertragungKeineFotos", resourceCulture);
            }
        }
        
        public static string DatenuebertragungKeineUebertragungOhneWlan {
            get {
                return ResourceManager.GetString("DatenuebertragungKeineUebertragungOhneWlan", resourceCulture);
            }
        }
        
        public static string DatenuebertragungMedienGesendet {
            get {
                return ResourceManager.GetString("DatenuebertragungMedienGesendet", resourceCulture);
            }
        }
        
        public static string DatenuebertragungRessourcendateien {
            get {
                return ResourceManager.GetString("DatenuebertragungRessourcendateien", resourceCulture);
            }
        }
        
        public static string DatenuebertragungServername {
            get {
                return ResourceManager.GetString("DatenuebertragungServername", resourceCulture);
            }
        }
        
        public static string DatenuebertragungStammdaten {
            get {
                return ResourceManager.GetString("DatenuebertragungStammdaten", resourceCulture);
            }
        }
        
        public static string DatenuebertragungTitel {
            get {
                return ResourceManager.GetString("DatenuebertragungTitel", resourceCulture);
            }
        }
        
        public static string DatenuebertragungUebertragung {
            get {
                return ResourceManager.GetString("DatenuebertragungUebertragung", resourceCulture);
            }
        }
        
        public static string DatenuebertragungWeitereDaten {
            get {
                return ResourceManager.GetString("DatenuebertragungWeitereDaten", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragung {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragung", resourceCulture);
            }
        }
        
        public static string EinstellungenEditTitel {
            get {
                return ResourceManager.GetString("EinstellungenEditTitel", resourceCulture);
            }
        }
        
        public static string EinstellungenEntsperren {
            get {
                return ResourceManager.GetString("EinstellungenEntsperren", resourceCulture);
            }
        }
        
        public static string EinstellungenEntsperrenAnmelden {
            get {
                return ResourceManager.GetString("EinstellungenEntsperrenAnmelden", resourceCulture);
            }
        }
        
        public static string EinstellungenEntsperrenPasswort {
            get {
                return ResourceManager.GetString("EinstellungenEntsperrenPasswort", resourceCulture);
            }
        }
        
        public static string EinstellungenEntsperrpasswortFalsch {
            get {
                return ResourceManager.GetString("EinstellungenEntsperrpasswortFalsch", resourceCulture);
            }
        }
        
        public static string EinstellungenFirmenId {
            get {
                return ResourceManager.GetString("EinstellungenFirmenId", resourceCulture);
            }
        }
        
        public static string EinstellungenGeraeteId {
            get {
                return ResourceManager.GetString("EinstellungenGeraeteId", resourceCulture);
            }
        }
        
        public static string EinstellungenKennwort {
            get {
                return ResourceManager.GetString("EinstellungenKennwort", resourceCulture);
            }
        }
        
        public static string EinstellungenScan {
            get {
                return ResourceManager.GetString("EinstellungenScan", resourceCulture);
            }
        }
        
        public static string EinstellungenSytem {
            get {
                return ResourceManager.GetString("EinstellungenSytem", resourceCulture);
            }
        }
        
        public static string EinstellungenUnfertigeBuchungen {
            get {
                return ResourceManager.GetString("EinstellungenUnfertigeBuchungen", resourceCulture);
            }
        }
        
        public static string EinstellungenUser {
            get {
                return ResourceManager.GetString("EinstellungenUser", resourceCulture);
            }
        }
        
        public static string EinstellungenZugangsdaten {
            get {
                return ResourceManager.GetString("EinstellungenZugangsdaten", resourceCulture);
            }
        }
        
        public static string FatalerFehlerExceptionDbOderPage {
            get {
                return ResourceManager.GetString("FatalerFehlerExceptionDbOderPage", resourceCulture);
            }
        }
        
        public static string FatalerFehlerExceptionResume {
            get {
                return ResourceManager.GetString("FatalerFehlerExceptionResume", resourceCulture);
            }
        }
        
        public static string FatalerFehlerExceptionStart {
            get {
                return ResourceManager.GetString("FatalerFehlerExceptionStart", resourceCulture);
            }
        }
        
        public static string FatalerFehlerExceptionUnbekanntesSchemaupdate {
            get {
                return ResourceManager.GetString("FatalerFehlerExceptionUnbekanntesSchemaupdate", resourceCulture);
            }
        }
        
        public static string FatalerFehlerKeinDatenbankservice {
            get {
                return ResourceManager.GetString("FatalerFehlerKeinDatenbankservice", resourceCulture);
            }
        }
        
        public static string FatalerFehlerVorspann {
            get {
                return ResourceManager.GetString("FatalerFehlerVorspann", resourceCulture);
            }
        }
        
        public static string FotoAufnehmen {
            get {
                return ResourceManager.GetString("FotoAufnehmen", resourceCulture);
            }
        }
        
        public static string FotoAufnehmenGalerie {
            get {
                return ResourceManager.GetString("FotoAufnehmenGalerie", resourceCulture);
            }
        }
        
        public static string FotoAufnehmenKamera {
            get {
                return ResourceManager.GetString("FotoAufnehmenKamera", resourceCulture);
            }
        }
        
        public static string FotoBearbeiten {
            get {
                return ResourceManager.GetString("FotoBearbeiten", resourceCulture);
            }
        }
        
        public static string FotoKeineBerechtigungAllgemein {
            get {
                return ResourceManager.GetString("FotoKeineBerechtigungAllgemein", resourceCulture);
            }
        }
        
        public static string FotoKeineBerechtigungAndroid {
            get {
                return ResourceManager.GetString("FotoKeineBerechtigungAndroid", resourceCulture);
            }
        }
        
        public static string FotoKeineBerechtigungIOS {
            get {
                return ResourceManager.GetString("FotoKeineBerechtigungIOS", resourceCulture);
            }
        }
        
        public static string FotoSpeichern {
            get {
                return ResourceManager.GetString("FotoSpeichern", resourceCulture);
            }
        }
        
        public static string FotoSpeichernAuftragAuswaehlen {
            get {
                return ResourceManager.GetString("FotoSpeichernAuftragAuswaehlen", resourceCulture);
            }
        }
        
        public static string FotosTitel {
            get {
                return ResourceManager.GetString("FotosTitel", resourceCulture);
            }
        }
        
        public static string FotoVerwerfen {
            get {
                return ResourceManager.GetString("FotoVerwerfen", resourceCulture);
            }
        }
        
        public static string FotoVorhandeneBilder {
            get {
                return ResourceManager.GetString("FotoVorhandeneBilder", resourceCulture);
            }
        }
        
        public static string FotoZwischenspeichernZugriff {
            get {
                return ResourceManager.GetString("FotoZwischenspeichernZugriff", resourceCulture);
            }
        }
        
        public static string HandauftragUnbekannt {
            get {
                return ResourceManager.GetString("HandauftragUnbekannt", resourceCulture);
            }
        }
        
        public static string InfoAppkennung {
            get {
                return ResourceManager.GetString("InfoAppkennung", resourceCulture);
            }
        }
        
        public static string InfoButtonDatenschutz {
            get {
                return ResourceManager.GetString("InfoButtonDatenschutz", resourceCulture);
            }
        }
        
        public static string InfoButtonEinstellungen {
            get {
                return ResourceManager.GetString("InfoButtonEinstellungen", resourceCulture);
            }
        }
        
        public static string InfoButtonLogfiles {
            get {
                return ResourceManager.GetString("InfoButtonLogfiles", resourceCulture);
            }
        }
        
        public static string InfoFehlerZip {
            get {
                return ResourceManager.GetString("InfoFehlerZip", resourceCulture);
            }
        }
        
        public static string InfoFirmenId {
            get {
                return ResourceManager.GetString("InfoFirmenId", resourceCulture);
            }
        }
        
        public static string InfoGeraet {
            get {
                return ResourceManager.GetString("InfoGeraet", resourceCulture);
            }
        }
        
        public static string InfoHinweisDiagnosedatenWirklichVersenden {
            get {
                return ResourceManager.GetString("InfoHinweisDiagnosedatenWirklichVersenden", resourceCulture);
            }
        }
        
        public static string InfoLizenzen {
            get {
                return ResourceManager.GetString("InfoLizenzen", resourceCulture);
            }
        }
        
        public static string InfoVersion {
            get {
                return ResourceManager.GetString("InfoVersion", resourceCulture);
            }
        }
        
        public static string InfoZugangsdaten {
            get {
                return ResourceManager.GetString("InfoZugangsdaten", resourceCulture);
            }
        }
        
        public static string KeineMitarbeiterAusgewaehlt {
            get {
                return ResourceManager.GetString("KeineMitarbeiterAusgewaehlt", resourceCulture);
            }
        }
        
        public static string LabelAuftrag {
            get {
                return ResourceManager.GetString("LabelAuftrag", resourceCulture);
            }
        }
        
        public static string LabelBitteEingeben {
            get {
                return ResourceManager.GetString("LabelBitteEingeben", resourceCulture);
            }
        }
        
        public static string LabelBitteWaehlen {
            get {
                return ResourceManager.GetString("LabelBitteWaehlen", resourceCulture);
            }
        }
        
        public static string LabelLeistung {
            get {
                return ResourceManager.GetString("LabelLeistung", resourceCulture);
            }
        }
        
        public static string LeistungAuswaehlenKeineVorhanden {
            get {
                return ResourceManager.GetString("LeistungAuswaehlenKeineVorhanden", resourceCulture);
            }
        }
        
        public static string LeistungAuswaehlenTitel {
            get {
                return ResourceManager.GetString("LeistungAuswaehlenTitel", resourceCulture);
            }
        }
        
        public static string LeistungsauswahlOeffnenFehler {
            get {
                return ResourceManager.GetString("LeistungsauswahlOeffnenFehler", resourceCulture);
            }
        }
        
        public static string LeistungUnbekannt {
            get {
                return ResourceManager.GetString("LeistungUnbekannt", resourceCulture);
            }
        }
        
        public static string Logfile {
            get {
                return ResourceManager.GetString("Logfile", resourceCulture);
            }
        }
        
        public static string LogfileActionSheetMsgKeinBrowser {
            get {
                return ResourceManager.GetString("LogfileActionSheetMsgKeinBrowser", resourceCulture);
            }
        }
        
        public static string LogfileActionSheetMsgKeinEmail {
            get {
                return ResourceManager.GetString("LogfileActionSheetMsgKeinEmail", resourceCulture);
            }
        }
        
        public static string LogfileActionSheetOptionBrowse {
            get {
                return ResourceManager.GetString("LogfileActionSheetOptionBrowse", resourceCulture);
            }
        }
        
        public static string LogfileActionSheetOptionEmail {
            get {
                return ResourceManager.GetString("LogfileActionSheetOptionEmail", resourceCulture);
            }
        }
        
        public static string LogfileActionSheetTitel {
            get {
                return ResourceManager.GetString("LogfileActionSheetTitel", resourceCulture);
            }
        }
        
        public static string LogfileMailBetreff {
            get {
                return ResourceManager.GetString("LogfileMailBetreff", resourceCulture);
            }
        }
        
        public static string LogfileMailtext {
            get {
                return ResourceManager.GetString("LogfileMailtext", resourceCulture);
            }
        }
        
        public static string MaterialAuswaehlenTitel {
            get {
                return ResourceManager.GetString("MaterialAuswaehlenTitel", resourceCulture);
            }
        }
        
        public static string MaterialauswahlOeffnenFehler {
            get {
                return ResourceManager.GetString("MaterialauswahlOeffnenFehler", resourceCulture);
            }
        }
        
        public static string MaterialbaumAuswahlFehler {
            get {
                return ResourceManager.GetString("MaterialbaumAuswahlFehler", resourceCulture);
            }
        }
        
        public static string MenueInfoSupport {
            get {
                return ResourceManager.GetString("MenueInfoSupport", resourceCulture);
            }
        }
        
        public static string MitarbeiterUnbekannt {
            get {
                return ResourceManager.GetString("MitarbeiterUnbekannt", resourceCulture);
            }
        }
        
        public static string PausenAusgewaehlt {
            get {
                return ResourceManager.GetString("PausenAusgewaehlt", resourceCulture);
            }
        }
        
        public static string PopupBestaetigen {
            get {
                return ResourceManager.GetString("PopupBestaetigen", resourceCulture);
            }
        }
        
        public static string PopupButtonAbbrechen {
            get {
                return ResourceManager.GetString("PopupButtonAbbrechen", resourceCulture);
            }
        }
        
        public static string PopupButtonOK {
            get {
                return ResourceManager.GetString("PopupButtonOK", resourceCulture);
            }
        }
        
        public static string PopupFehler {
            get {
                return ResourceManager.GetString("PopupFehler", resourceCulture);
            }
        }
        
        public static string PopupFotoLoeschen {
            get {
                return ResourceManager.GetString("PopupFotoLoeschen", resourceCulture);
            }
        }
        
        public static string PopupHinweis {
            get {
                return ResourceManager.GetString("PopupHinweis", resourceCulture);
            }
        }
        
        public static string PopupWarnung {
            get {
                return ResourceManager.GetString("PopupWarnung", resourceCulture);
            }
        }
        
        public static string PopupZugriffGeraetespeicher {
            get {
                return ResourceManager.GetString("PopupZugriffGeraetespeicher", resourceCulture);
            }
        }
        
        public static string QRCodeKeineZugangsdaten {
            get {
                return ResourceManager.GetString("QRCodeKeineZugangsdaten", resourceCulture);
            }
        }
        
        public static string ScanKeinAuftragGefunden {
            get {
                return ResourceManager.GetString("ScanKeinAuftragGefunden", resourceCulture);
            }
        }
        
        public static string ScanKeineAuftragsdaten {
            get {
                return ResourceManager.GetString("ScanKeineAuftragsdaten", resourceCulture);
            }
        }
        
        public static string SendeMailFehler {
            get {
                return ResourceManager.GetString("SendeMailFehler", resourceCulture);
            }
        }
        
        public static string SendeMailKeinVersand {
            get {
                return ResourceManager.GetString("SendeMailKeinVersand", resourceCulture);
            }
        }
        
        public static string Suche {
            get {
                return ResourceManager.GetString("Suche", resourceCulture);
            }
        }
    }
}
