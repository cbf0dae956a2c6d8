namespace Fentetor.App2.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Fentetor.App2.Resources.AppResources", typeof(AppResources).Assembly);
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
        
        public static string AenderungenVerwerfen {
            get {
                return ResourceManager.GetString("AenderungenVerwerfen", resourceCulture);
            }
        }
        
        public static string AlleAbwaehlen {
            get {
                return ResourceManager.GetString("AlleAbwaehlen", resourceCulture);
            }
        }
        
        public static string AlleAuswaehlen {
            get {
                return ResourceManager.GetString("AlleAuswaehlen", resourceCulture);
            }
        }
        
        public static string Anzahl {
            get {
                return ResourceManager.GetString("Anzahl", resourceCulture);
            }
        }
        
        public static string AppTitel {
            get {
                return ResourceManager.GetString("AppTitel", resourceCulture);
            }
        }
        
        public static string ArbeitszeitVormonat {
            get {
                return ResourceManager.GetString("ArbeitszeitVormonat", resourceCulture);
            }
        }
        
        public static string AuftragAdresse {
            get {
                return ResourceManager.GetString("AuftragAdresse", resourceCulture);
            }
        }
        
        public static string AuftragAnsprechpartner {
            get {
                return ResourceManager.GetString("AuftragAnsprechpartner", resourceCulture);
            }
        }
        
        public static string AuftragEmail {
            get {
                return ResourceManager.GetString("AuftragEmail", resourceCulture);
            }
        }
        
        public static string AuftragKoordinaten {
            get {
                return ResourceManager.GetString("AuftragKoordinaten", resourceCulture);
            }
        }
        
        public static string AuftragKunde {
            get {
                return ResourceManager.GetString("AuftragKunde", resourceCulture);
            }
        }
        
        public static string Auftragsinfo {
            get {
                return ResourceManager.GetString("Auftragsinfo", resourceCulture);
            }
        }
        
        public static string AuftragsinfoFehlerKarteOeffnen {
            get {
                return ResourceManager.GetString("AuftragsinfoFehlerKarteOeffnen", resourceCulture);
            }
        }
        
        public static string AuftragsinfoFehlerKeineAuswahl {
            get {
                return ResourceManager.GetString("AuftragsinfoFehlerKeineAuswahl", resourceCulture);
            }
        }
        
        public static string AuftragsinfoFehlerKeinePosOderAdresse {
            get {
                return ResourceManager.GetString("AuftragsinfoFehlerKeinePosOderAdresse", resourceCulture);
            }
        }
        
        public static string AuftragsinfoFehlerNichtHandauftraege {
            get {
                return ResourceManager.GetString("AuftragsinfoFehlerNichtHandauftraege", resourceCulture);
            }
        }
        
        public static string AuftragsinfoFehlerTelefonateStarten {
            get {
                return ResourceManager.GetString("AuftragsinfoFehlerTelefonateStarten", resourceCulture);
            }
        }
        
        public static string AuftragTelefon {
            get {
                return ResourceManager.GetString("AuftragTelefon", resourceCulture);
            }
        }
        
        public static string AusserHaus {
            get {
                return ResourceManager.GetString("AusserHaus", resourceCulture);
            }
        }
        
        public static string AusserHausLabel {
            get {
                return ResourceManager.GetString("AusserHausLabel", resourceCulture);
            }
        }
        
        public static string AuswahlZuruecksetzen {
            get {
                return ResourceManager.GetString("AuswahlZuruecksetzen", resourceCulture);
            }
        }
        
        public static string Betriebsstaette {
            get {
                return ResourceManager.GetString("Betriebsstaette", resourceCulture);
            }
        }
        
        public static string BilderGeloescht {
            get {
                return ResourceManager.GetString("BilderGeloescht", resourceCulture);
            }
        }
        
        public static string BitteWarten {
            get {
                return ResourceManager.GetString("BitteWarten", resourceCulture);
            }
        }
        
        public static string BuchungMehrAlsXTage {
            get {
                return ResourceManager.GetString("BuchungMehrAlsXTage", resourceCulture);
            }
        }
        
        public static string DatenuebertragungSollteFehlerBeheben {
            get {
                return ResourceManager.GetString("DatenuebertragungSollteFehlerBeheben", resourceCulture);
            }
        }
        
        public static string DebugdatenSpeichernZugriff {
            get {
                return ResourceManager.GetString("DebugdatenSpeichernZugriff", resourceCulture);
            }
        }
        
        public static string EinstellungenBemerkung {
            get {
                return ResourceManager.GetString("EinstellungenBemerkung", resourceCulture);
            }
        }
        
        public static string EinstellungenBemerkungsfeldAktiv {
            get {
                return ResourceManager.GetString("EinstellungenBemerkungsfeldAktiv", resourceCulture);
            }
        }
        
        public static string EinstellungenBemerkungsfeldDeaktiviert {
            get {
                return ResourceManager.GetString("EinstellungenBemerkungsfeldDeaktiviert", resourceCulture);
            }
        }
        
        public static string EinstellungenBemerkungsfeldPflichtfeld {
            get {
                return ResourceManager.GetString("EinstellungenBemerkungsfeldPflichtfeld", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungAuftraegeAbgleichen {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungAuftraegeAbgleichen", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungBeimOeffnen {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungBeimOeffnen", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungGesamtabgleich {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungGesamtabgleich", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungMedienuebertragung {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungMedienuebertragung", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungNachArbeitsende {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungNachArbeitsende", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungNachBuchung {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungNachBuchung", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungUebertragungWLAN {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungUebertragungWLAN", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungUebertragungZeitdatenKoppeln {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungUebertragungZeitdatenKoppeln", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungVorArbeitsbeginn {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungVorArbeitsbeginn", resourceCulture);
            }
        }
        
        public static string EinstellungenDatenuebertragungZeitdatenSenden {
            get {
                return ResourceManager.GetString("EinstellungenDatenuebertragungZeitdatenSenden", resourceCulture);
            }
        }
        
        public static string EinstellungenFormularerfassung {
            get {
                return ResourceManager.GetString("EinstellungenFormularerfassung", resourceCulture);
            }
        }
        
        public static string EinstellungenModule {
            get {
                return ResourceManager.GetString("EinstellungenModule", resourceCulture);
            }
        }
        
        public static string EinstellungenPosition {
            get {
                return ResourceManager.GetString("EinstellungenPosition", resourceCulture);
            }
        }
        
        public static string EinstellungenPositionSpeichern {
            get {
                return ResourceManager.GetString("EinstellungenPositionSpeichern", resourceCulture);
            }
        }
        
        public static string EinstellungenZeitdaten {
            get {
                return ResourceManager.GetString("EinstellungenZeitdaten", resourceCulture);
            }
        }
        
        public static string EinstellungenZeiterfassung {
            get {
                return ResourceManager.GetString("EinstellungenZeiterfassung", resourceCulture);
            }
        }
        
        public static string FehlerMitarbeiterNichtGefunden {
            get {
                return ResourceManager.GetString("FehlerMitarbeiterNichtGefunden", resourceCulture);
            }
        }
        
        public static string FeierabendbuchungFehler {
            get {
                return ResourceManager.GetString("FeierabendbuchungFehler", resourceCulture);
            }
        }
        
        public static string FeierabendBuchungZuKurz {
            get {
                return ResourceManager.GetString("FeierabendBuchungZuKurz", resourceCulture);
            }
        }
        
        public static string FeierabendKeineBuchung {
            get {
                return ResourceManager.GetString("FeierabendKeineBuchung", resourceCulture);
            }
        }
        
        public static string FormularAbschliessenException {
            get {
                return ResourceManager.GetString("FormularAbschliessenException", resourceCulture);
            }
        }
        
        public static string FormularAusfuellen {
            get {
                return ResourceManager.GetString("FormularAusfuellen", resourceCulture);
            }
        }
        
        public static string FormularAuswaehlenKeineVorhanden {
            get {
                return ResourceManager.GetString("FormularAuswaehlenKeineVorhanden", resourceCulture);
            }
        }
        
        public static string FormularAuswaehlenTitel {
            get {
                return ResourceManager.GetString("FormularAuswaehlenTitel", resourceCulture);
            }
        }
        
        public static string FormularDateneingabeVeraltet {
            get {
                return ResourceManager.GetString("FormularDateneingabeVeraltet", resourceCulture);
            }
        }
        
        public static string FormularDatenuebernahmeFehler {
            get {
                return ResourceManager.GetString("FormularDatenuebernahmeFehler", resourceCulture);
            }
        }
        
        public static string FormularFehlerAuftragAuswaehlen {
            get {
                return ResourceManager.GetString("FormularFehlerAuftragAuswaehlen", resourceCulture);
            }
        }
        
        public static string FormularFehlerFormularAuswaehlen {
            get {
                return ResourceManager.GetString("FormularFehlerFormularAuswaehlen", resourceCulture);
            }
        }
        
        public static string FormularFehlerGueltigerBeginn {
            get {
                return ResourceManager.GetString("FormularFehlerGueltigerBeginn", resourceCulture);
            }
        }
        
        public static string FormularFehlerKeineEinheit {
            get {
                return ResourceManager.GetString("FormularFehlerKeineEinheit", resourceCulture);
            }
        }
        
        public static string FormularFehlerKeineMaterialbezeichnung {
            get {
                return ResourceManager.GetString("FormularFehlerKeineMaterialbezeichnung", resourceCulture);
            }
        }
        
        public static string FormularFehlerKeineMenge {
            get {
                return ResourceManager.GetString("FormularFehlerKeineMenge", resourceCulture);
            }
        }
        
        public static string FormularFehlerPauseLaenge {
            get {
                return ResourceManager.GetString("FormularFehlerPauseLaenge", resourceCulture);
            }
        }
        
        public static string FormularKeineBerechtigungAllgemein {
            get {
                return ResourceManager.GetString("FormularKeineBerechtigungAllgemein", resourceCulture);
            }
        }
        
        public static string FormularKeineBerechtigungAndroid {
            get {
                return ResourceManager.GetString("FormularKeineBerechtigungAndroid", resourceCulture);
            }
        }
        
        public static string FormularKeineBerechtigungIOS {
            get {
                return ResourceManager.GetString("FormularKeineBerechtigungIOS", resourceCulture);
            }
        }
        
        public static string FormularKeineMaterialbuchungen {
            get {
                return ResourceManager.GetString("FormularKeineMaterialbuchungen", resourceCulture);
            }
        }
        
        public static string FormularKeineMaterialbuchungenErklaerung {
            get {
                return ResourceManager.GetString("FormularKeineMaterialbuchungenErklaerung", resourceCulture);
            }
        }
        
        public static string FormularKeinMitarbeiter {
            get {
                return ResourceManager.GetString("FormularKeinMitarbeiter", resourceCulture);
            }
        }
        
        public static string FormularMaterialAnzahl {
            get {
                return ResourceManager.GetString("FormularMaterialAnzahl", resourceCulture);
            }
        }
        
        public static string FormularMaterialBearbeiten {
            get {
                return ResourceManager.GetString("FormularMaterialBearbeiten", resourceCulture);
            }
        }
        
        public static string FormularMaterialBezeichnung {
            get {
                return ResourceManager.GetString("FormularMaterialBezeichnung", resourceCulture);
            }
        }
        
        public static string FormularMaterialPosition {
            get {
                return ResourceManager.GetString("FormularMaterialPosition", resourceCulture);
            }
        }
        
        public static string FormularMaterialPreis {
            get {
                return ResourceManager.GetString("FormularMaterialPreis", resourceCulture);
            }
        }
        
        public static string FormularMaterialRabatt {
            get {
                return ResourceManager.GetString("FormularMaterialRabatt", resourceCulture);
            }
        }
        
        public static string FormularMitarbeiter {
            get {
                return ResourceManager.GetString("FormularMitarbeiter", resourceCulture);
            }
        }
        
        public static string FormularSpeichernUnterschriftVorhanden {
            get {
                return ResourceManager.GetString("FormularSpeichernUnterschriftVorhanden", resourceCulture);
            }
        }
        
        public static string FormularTabelleneingabeFertig {
            get {
                return ResourceManager.GetString("FormularTabelleneingabeFertig", resourceCulture);
            }
        }
        
        public static string FormularTitel {
            get {
                return ResourceManager.GetString("FormularTitel", resourceCulture);
            }
        }
        
        public static string FormularVerwerfen {
            get {
                return ResourceManager.GetString("FormularVerwerfen", resourceCulture);
            }
        }
        
        public static string FormularZeitenBearbeiten {
            get {
                return ResourceManager.GetString("FormularZeitenBearbeiten", resourceCulture);
            }
        }
        
        public static string FormularZeitenZeileLoeschen {
            get {
                return ResourceManager.GetString("FormularZeitenZeileLoeschen", resourceCulture);
            }
        }
        
        public static string FormularZwischenspeichernZugriff {
            get {
                return ResourceManager.GetString("FormularZwischenspeichernZugriff", resourceCulture);
            }
        }
        
        public static string FotoKameraNichtVerfuegbar {
            get {
                return ResourceManager.GetString("FotoKameraNichtVerfuegbar", resourceCulture);
            }
        }
        
        public static string FotoLadenFehler {
            get {
                return ResourceManager.GetString("FotoLadenFehler", resourceCulture);
            }
        }
        
        public static string FotoLoeschen {
            get {
                return ResourceManager.GetString("FotoLoeschen", resourceCulture);
            }
        }
        
        public static string GefahreneKilometer {
            get {
                return ResourceManager.GetString("GefahreneKilometer", resourceCulture);
            }
        }
        
        public static string HandauftragAnlegen {
            get {
                return ResourceManager.GetString("HandauftragAnlegen", resourceCulture);
            }
        }
        
        public static string HandauftragAnlegenFehler {
            get {
                return ResourceManager.GetString("HandauftragAnlegenFehler", resourceCulture);
            }
        }
        
        public static string HandauftragName {
            get {
                return ResourceManager.GetString("HandauftragName", resourceCulture);
            }
        }
        
        public static string HandauftragNameEingeben {
            get {
                return ResourceManager.GetString("HandauftragNameEingeben", resourceCulture);
            }
        }
        
        public static string HandauftragNameZuLang {
            get {
                return ResourceManager.GetString("HandauftragNameZuLang", resourceCulture);
            }
        }
        
        public static string HandauftragSchonVorhanden {
            get {
                return ResourceManager.GetString("HandauftragSchonVorhanden", resourceCulture);
            }
        }
        
        public static string Ja {
            get {
                return ResourceManager.GetString("Ja", resourceCulture);
            }
        }
        
        public static string JahresUrlaub {
            get {
                return ResourceManager.GetString("JahresUrlaub", resourceCulture);
            }
        }
        
        public static string KeineAuftragZugeordnet {
            get {
                return ResourceManager.GetString("KeineAuftragZugeordnet", resourceCulture);
            }
        }
        
        public static string KeineDaten {
            get {
                return ResourceManager.GetString("KeineDaten", resourceCulture);
            }
        }
        
        public static string KeineTermine {
            get {
                return ResourceManager.GetString("KeineTermine", resourceCulture);
            }
        }
        
        public static string KeineTermineVergangenheit {
            get {
                return ResourceManager.GetString("KeineTermineVergangenheit", resourceCulture);
            }
        }
        
        public static string KeineTermineZukunft {
            get {
                return ResourceManager.GetString("KeineTermineZukunft", resourceCulture);
            }
        }
        
        public static string KeineUebernachtungsarten {
            get {
                return ResourceManager.GetString("KeineUebernachtungsarten", resourceCulture);
            }
        }
        
        public static string KeineUebernachtungsbuchungen {
            get {
                return ResourceManager.GetString("KeineUebernachtungsbuchungen", resourceCulture);
            }
        }
        
        public static string KolonneBemerkungFehlt {
            get {
                return ResourceManager.GetString("KolonneBemerkungFehlt", resourceCulture);
            }
        }
        
        public static string KolonneFehlerKeineAuswahl {
            get {
                return ResourceManager.GetString("KolonneFehlerKeineAuswahl", resourceCulture);
            }
        }
        
        public static string KolonneMitarbeiterauswahlErklaerText {
            get {
                return ResourceManager.GetString("KolonneMitarbeiterauswahlErklaerText", resourceCulture);
            }
        }
        
        public static string KolonneMitarbeiterEingestempelt {
            get {
                return ResourceManager.GetString("KolonneMitarbeiterEingestempelt", resourceCulture);
            }
        }
        
        public static string KolonneZeitbuchungErklaerText {
            get {
                return ResourceManager.GetString("KolonneZeitbuchungErklaerText", resourceCulture);
            }
        }
        
        public static string LabelAenderung {
            get {
                return ResourceManager.GetString("LabelAenderung", resourceCulture);
            }
        }
        
        public static string LabelAuftrag {
            get {
                return ResourceManager.GetString("LabelAuftrag", resourceCulture);
            }
        }
        
        public static string LabelBemerkung {
            get {
                return ResourceManager.GetString("LabelBemerkung", resourceCulture);
            }
        }
        
        public static string LabelBeschreibung {
            get {
                return ResourceManager.GetString("LabelBeschreibung", resourceCulture);
            }
        }
        
        public static string LabelBetreff {
            get {
                return ResourceManager.GetString("LabelBetreff", resourceCulture);
            }
        }
        
        public static string LabelBezeichnung {
            get {
                return ResourceManager.GetString("LabelBezeichnung", resourceCulture);
            }
        }
        
        public static string LabelBitteEingeben {
            get {
                return ResourceManager.GetString("LabelBitteEingeben", resourceCulture);
            }
        }
        
        public static string LabelDatum {
            get {
                return ResourceManager.GetString("LabelDatum", resourceCulture);
            }
        }
        
        public static string LabelDauer {
            get {
                return ResourceManager.GetString("LabelDauer", resourceCulture);
            }
        }
        
        public static string LabelEinheitkuerzel {
            get {
                return ResourceManager.GetString("LabelEinheitkuerzel", resourceCulture);
            }
        }
        
        public static string LabelEinkaufspreis {
            get {
                return ResourceManager.GetString("LabelEinkaufspreis", resourceCulture);
            }
        }
        
        public static string LabelErsteller {
            get {
                return ResourceManager.GetString("LabelErsteller", resourceCulture);
            }
        }
        
        public static string LabelFehlzeit {
            get {
                return ResourceManager.GetString("LabelFehlzeit", resourceCulture);
            }
        }
        
        public static string LabelFormular {
            get {
                return ResourceManager.GetString("LabelFormular", resourceCulture);
            }
        }
        
        public static string LabelLeistung {
            get {
                return ResourceManager.GetString("LabelLeistung", resourceCulture);
            }
        }
        
        public static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }
        
        public static string LabelNummer {
            get {
                return ResourceManager.GetString("LabelNummer", resourceCulture);
            }
        }
        
        public static string LabelOffeneFormulare {
            get {
                return ResourceManager.GetString("LabelOffeneFormulare", resourceCulture);
            }
        }
        
        public static string LabelOrt {
            get {
                return ResourceManager.GetString("LabelOrt", resourceCulture);
            }
        }
        
        public static string LabelRessourcen {
            get {
                return ResourceManager.GetString("LabelRessourcen", resourceCulture);
            }
        }
        
        public static string LabelStatus {
            get {
                return ResourceManager.GetString("LabelStatus", resourceCulture);
            }
        }
        
        public static string LabelTerminart {
            get {
                return ResourceManager.GetString("LabelTerminart", resourceCulture);
            }
        }
        
        public static string LabelUebernachtungsart {
            get {
                return ResourceManager.GetString("LabelUebernachtungsart", resourceCulture);
            }
        }
        
        public static string LabelVerantwortlicher {
            get {
                return ResourceManager.GetString("LabelVerantwortlicher", resourceCulture);
            }
        }
        
        public static string LabelVerkaufspreis {
            get {
                return ResourceManager.GetString("LabelVerkaufspreis", resourceCulture);
            }
        }
        
        public static string LadeDaten {
            get {
                return ResourceManager.GetString("LadeDaten", resourceCulture);
            }
        }
        
        public static string Laedt {
            get {
                return ResourceManager.GetString("Laedt", resourceCulture);
            }
        }
        
        public static string Loeschen {
            get {
                return ResourceManager.GetString("Loeschen", resourceCulture);
            }
        }
        
        public static string ManuellHinzufuegen {
            get {
                return ResourceManager.GetString("ManuellHinzufuegen", resourceCulture);
            }
        }
        
        public static string MaterialBeschreibung {
            get {
                return ResourceManager.GetString("MaterialBeschreibung", resourceCulture);
            }
        }
        
        public static string MaterialBezeichnung {
            get {
                return ResourceManager.GetString("MaterialBezeichnung", resourceCulture);
            }
        }
        
        public static string MaterialbuchungBearbeiten {
            get {
                return ResourceManager.GetString("MaterialbuchungBearbeiten", resourceCulture);
            }
        }
        
        public static string MaterialbuchungEmptyView {
            get {
                return ResourceManager.GetString("MaterialbuchungEmptyView", resourceCulture);
            }
        }
        
        public static string Materialbuchungen {
            get {
                return ResourceManager.GetString("Materialbuchungen", resourceCulture);
            }
        }
        
        public static string MaterialbuchungLoeschen {
            get {
                return ResourceManager.GetString("MaterialbuchungLoeschen", resourceCulture);
            }
        }
        
        public static string MaterialbuchungScannenKeineDaten {
            get {
                return ResourceManager.GetString("MaterialbuchungScannenKeineDaten", resourceCulture);
            }
        }
        
        public static string MaterialEinheit {
            get {
                return ResourceManager.GetString("MaterialEinheit", resourceCulture);
            }
        }
        
        public static string MaterialEinzelpreis {
            get {
                return ResourceManager.GetString("MaterialEinzelpreis", resourceCulture);
            }
        }
        
        public static string Materialinfo {
            get {
                return ResourceManager.GetString("Materialinfo", resourceCulture);
            }
        }
        
        public static string MaterialKeineDetails {
            get {
                return ResourceManager.GetString("MaterialKeineDetails", resourceCulture);
            }
        }
        
        public static string MaterialMenge {
            get {
                return ResourceManager.GetString("MaterialMenge", resourceCulture);
            }
        }
        
        public static string MaterialNummer {
            get {
                return ResourceManager.GetString("MaterialNummer", resourceCulture);
            }
        }
        
        public static string MaterialPosition {
            get {
                return ResourceManager.GetString("MaterialPosition", resourceCulture);
            }
        }
        
        public static string MaterialRabattInProzent {
            get {
                return ResourceManager.GetString("MaterialRabattInProzent", resourceCulture);
            }
        }
        
        public static string MehrAls {
            get {
                return ResourceManager.GetString("MehrAls", resourceCulture);
            }
        }
        
        public static string Menge {
            get {
                return ResourceManager.GetString("Menge", resourceCulture);
            }
        }
        
        public static string MenueAnwesenheitsliste {
            get {
                return ResourceManager.GetString("MenueAnwesenheitsliste", resourceCulture);
            }
        }
        
        public static string MenueDatenuebertragung {
            get {
                return ResourceManager.GetString("MenueDatenuebertragung", resourceCulture);
            }
        }
        
        public static string MenueDetailPageFehler {
            get {
                return ResourceManager.GetString("MenueDetailPageFehler", resourceCulture);
            }
        }
        
        public static string MenueEinstellungen {
            get {
                return ResourceManager.GetString("MenueEinstellungen", resourceCulture);
            }
        }
        
        public static string MenueFeierabend {
            get {
                return ResourceManager.GetString("MenueFeierabend", resourceCulture);
            }
        }
        
        public static string MenueFormulare {
            get {
                return ResourceManager.GetString("MenueFormulare", resourceCulture);
            }
        }
        
        public static string MenueFotos {
            get {
                return ResourceManager.GetString("MenueFotos", resourceCulture);
            }
        }
        
        public static string MenueHandauftrag {
            get {
                return ResourceManager.GetString("MenueHandauftrag", resourceCulture);
            }
        }
        
        public static string MenueSaldoliste {
            get {
                return ResourceManager.GetString("MenueSaldoliste", resourceCulture);
            }
        }
        
        public static string MenueTerminliste {
            get {
                return ResourceManager.GetString("MenueTerminliste", resourceCulture);
            }
        }
        
        public static string MenueTitel {
            get {
                return ResourceManager.GetString("MenueTitel", resourceCulture);
            }
        }
        
        public static string MenueUebernachtungsbuchung {
            get {
                return ResourceManager.GetString("MenueUebernachtungsbuchung", resourceCulture);
            }
        }
        
        public static string MenueUrlaubsantraege {
            get {
                return ResourceManager.GetString("MenueUrlaubsantraege", resourceCulture);
            }
        }
        
        public static string MenueZeitbuchung {
            get {
                return ResourceManager.GetString("MenueZeitbuchung", resourceCulture);
            }
        }
        
        public static string MenueZeitdaten {
            get {
                return ResourceManager.GetString("MenueZeitdaten", resourceCulture);
            }
        }
        
        public static string Mitarbeiterauswahl {
            get {
                return ResourceManager.GetString("Mitarbeiterauswahl", resourceCulture);
            }
        }
        
        public static string Monatsarbeitszeit {
            get {
                return ResourceManager.GetString("Monatsarbeitszeit", resourceCulture);
            }
        }
        
        public static string Nein {
            get {
                return ResourceManager.GetString("Nein", resourceCulture);
            }
        }
        
        public static string NichtUebertragen {
            get {
                return ResourceManager.GetString("NichtUebertragen", resourceCulture);
            }
        }
        
        public static string PlusWeitere {
            get {
                return ResourceManager.GetString("PlusWeitere", resourceCulture);
            }
        }
        
        public static string PopupFormularVerwerfen {
            get {
                return ResourceManager.GetString("PopupFormularVerwerfen", resourceCulture);
            }
        }
        
        public static string PopupMaterialbuchungLoeschen {
            get {
                return ResourceManager.GetString("PopupMaterialbuchungLoeschen", resourceCulture);
            }
        }
        
        public static string PopupUrlaubsantragLoeschen {
            get {
                return ResourceManager.GetString("PopupUrlaubsantragLoeschen", resourceCulture);
            }
        }
        
        public static string PopupUrlaubsantragStornieren {
            get {
                return ResourceManager.GetString("PopupUrlaubsantragStornieren", resourceCulture);
            }
        }
        
        public static string PositionAufGenau {
            get {
                return ResourceManager.GetString("PositionAufGenau", resourceCulture);
            }
        }
        
        public static string PositionAufGenauSucheWeiter {
            get {
                return ResourceManager.GetString("PositionAufGenauSucheWeiter", resourceCulture);
            }
        }
        
        public static string PositionStatusAktiv {
            get {
                return ResourceManager.GetString("PositionStatusAktiv", resourceCulture);
            }
        }
        
        public static string PositionStatusFehler {
            get {
                return ResourceManager.GetString("PositionStatusFehler", resourceCulture);
            }
        }
        
        public static string PositionStatusGesperrt {
            get {
                return ResourceManager.GetString("PositionStatusGesperrt", resourceCulture);
            }
        }
        
        public static string PositionStatusInaktiv {
            get {
                return ResourceManager.GetString("PositionStatusInaktiv", resourceCulture);
            }
        }
        
        public static string PositionStatusTimeout {
            get {
                return ResourceManager.GetString("PositionStatusTimeout", resourceCulture);
            }
        }
        
        public static string PositionStatusUngenau {
            get {
                return ResourceManager.GetString("PositionStatusUngenau", resourceCulture);
            }
        }
        
        public static string PositionStatusZuAlt {
            get {
                return ResourceManager.GetString("PositionStatusZuAlt", resourceCulture);
            }
        }
        
        public static string PositionStatusZuNeu {
            get {
                return ResourceManager.GetString("PositionStatusZuNeu", resourceCulture);
            }
        }
        
        public static string ResturlaubLaufendesjahr {
            get {
                return ResourceManager.GetString("ResturlaubLaufendesjahr", resourceCulture);
            }
        }
        
        public static string ResturlaubVorjahr {
            get {
                return ResourceManager.GetString("ResturlaubVorjahr", resourceCulture);
            }
        }
        
        public static string ScanmodusUnbekannt {
            get {
                return ResourceManager.GetString("ScanmodusUnbekannt", resourceCulture);
            }
        }
        
        public static string Scannen {
            get {
                return ResourceManager.GetString("Scannen", resourceCulture);
            }
        }
        
        public static string SendeMailFehlerBeiPDFErstellung {
            get {
                return ResourceManager.GetString("SendeMailFehlerBeiPDFErstellung", resourceCulture);
            }
        }
        
        public static string SendeMailKeineMailadresse {
            get {
                return ResourceManager.GetString("SendeMailKeineMailadresse", resourceCulture);
            }
        }
        
        public static string Stand {
            get {
                return ResourceManager.GetString("Stand", resourceCulture);
            }
        }
        
        public static string Standort {
            get {
                return ResourceManager.GetString("Standort", resourceCulture);
            }
        }
        
        public static string StandortBis {
            get {
                return ResourceManager.GetString("StandortBis", resourceCulture);
            }
        }
        
        public static string StandortVon {
            get {
                return ResourceManager.GetString("StandortVon", resourceCulture);
            }
        }
        
        public static string Suche {
            get {
                return ResourceManager.GetString("Suche", resourceCulture);
            }
        }
        
        public static string Tage {
            get {
                return ResourceManager.GetString("Tage", resourceCulture);
            }
        }
        
        public static string TageOhneTermineUeberspringenEinstellung {
            get {
                return ResourceManager.GetString("TageOhneTermineUeberspringenEinstellung", resourceCulture);
            }
        }
        
        public static string TagNichtVerfuegbarVergangene {
            get {
                return ResourceManager.GetString("TagNichtVerfuegbarVergangene", resourceCulture);
            }
        }
        
        public static string TagNichtVerfuegbarZukuenftige {
            get {
                return ResourceManager.GetString("TagNichtVerfuegbarZukuenftige", resourceCulture);
            }
        }
        
        public static string TeamEinstempelnBemerkungMoeglich {
            get {
                return ResourceManager.GetString("TeamEinstempelnBemerkungMoeglich", resourceCulture);
            }
        }
        
        public static string TerminlisteEmptyOnDate {
            get {
                return ResourceManager.GetString("TerminlisteEmptyOnDate", resourceCulture);
            }
        }
        
        public static string TerminlisteEmptyOnSearch {
            get {
                return ResourceManager.GetString("TerminlisteEmptyOnSearch", resourceCulture);
            }
        }
        
        public static string UebernachtungBuchen {
            get {
                return ResourceManager.GetString("UebernachtungBuchen", resourceCulture);
            }
        }
        
        public static string UebernachtungsbuchungLoeschen {
            get {
                return ResourceManager.GetString("UebernachtungsbuchungLoeschen", resourceCulture);
            }
        }
        
        public static string Ueberstundenkonto {
            get {
                return ResourceManager.GetString("Ueberstundenkonto", resourceCulture);
            }
        }
        
        public static string Uebertragen {
            get {
                return ResourceManager.GetString("Uebertragen", resourceCulture);
            }
        }
        
        public static string UngueltigeUebernachtungsdatum {
            get {
                return ResourceManager.GetString("UngueltigeUebernachtungsdatum", resourceCulture);
            }
        }
        
        public static string UrlaubGenommen {
            get {
                return ResourceManager.GetString("UrlaubGenommen", resourceCulture);
            }
        }
        
        public static string UrlaubGeplant {
            get {
                return ResourceManager.GetString("UrlaubGeplant", resourceCulture);
            }
        }
        
        public static string Urlaubsantrag {
            get {
                return ResourceManager.GetString("Urlaubsantrag", resourceCulture);
            }
        }
        
        public static string UrlaubsantragBearbeiten {
            get {
                return ResourceManager.GetString("UrlaubsantragBearbeiten", resourceCulture);
            }
        }
        
        public static string UrlaubsantragBemerkungAntragsteller {
            get {
                return ResourceManager.GetString("UrlaubsantragBemerkungAntragsteller", resourceCulture);
            }
        }
        
        public static string UrlaubsantragBemerkungGenehmiger {
            get {
                return ResourceManager.GetString("UrlaubsantragBemerkungGenehmiger", resourceCulture);
            }
        }
        
        public static string UrlaubsantragBemerkungGenehmigerAbk {
            get {
                return ResourceManager.GetString("UrlaubsantragBemerkungGenehmigerAbk", resourceCulture);
            }
        }
        
        public static string UrlaubsantragBis {
            get {
                return ResourceManager.GetString("UrlaubsantragBis", resourceCulture);
            }
        }
        
        public static string UrlaubsantragButtonSpeichernAbschicken {
            get {
                return ResourceManager.GetString("UrlaubsantragButtonSpeichernAbschicken", resourceCulture);
            }
        }
        
        public static string UrlaubsantragButtonStornieren {
            get {
                return ResourceManager.GetString("UrlaubsantragButtonStornieren", resourceCulture);
            }
        }
        
        public static string UrlaubsantragGanzerTag {
            get {
                return ResourceManager.GetString("UrlaubsantragGanzerTag", resourceCulture);
            }
        }
        
        public static string UrlaubsantragGenehmiger {
            get {
                return ResourceManager.GetString("UrlaubsantragGenehmiger", resourceCulture);
            }
        }
        
        public static string UrlaubsantragHalberTag {
            get {
                return ResourceManager.GetString("UrlaubsantragHalberTag", resourceCulture);
            }
        }
        
        public static string UrlaubsantragLoeschen {
            get {
                return ResourceManager.GetString("UrlaubsantragLoeschen", resourceCulture);
            }
        }
        
        public static string UrlaubsantragNeu {
            get {
                return ResourceManager.GetString("UrlaubsantragNeu", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusAbgelehnt {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusAbgelehnt", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusErfasst {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusErfasst", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusGeloescht {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusGeloescht", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusGenehmigt {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusGenehmigt", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusGenehmigtStorniert {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusGenehmigtStorniert", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusGestellt {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusGestellt", resourceCulture);
            }
        }
        
        public static string UrlaubsantragstatusStorniert {
            get {
                return ResourceManager.GetString("UrlaubsantragstatusStorniert", resourceCulture);
            }
        }
        
        public static string UrlaubsantragStornieren {
            get {
                return ResourceManager.GetString("UrlaubsantragStornieren", resourceCulture);
            }
        }
        
        public static string UrlaubsantragVertretung {
            get {
                return ResourceManager.GetString("UrlaubsantragVertretung", resourceCulture);
            }
        }
        
        public static string UrlaubsantragVon {
            get {
                return ResourceManager.GetString("UrlaubsantragVon", resourceCulture);
            }
        }
        
        public static string Urlaubskonto {
            get {
                return ResourceManager.GetString("Urlaubskonto", resourceCulture);
            }
        }
        
        public static string Urlaubsstartwert {
            get {
                return ResourceManager.GetString("Urlaubsstartwert", resourceCulture);
            }
        }
        
        public static string WarnungZwischenstandLoeschen {
            get {
                return ResourceManager.GetString("WarnungZwischenstandLoeschen", resourceCulture);
            }
        }
        
        public static string ZeichenVerfuegbar {
            get {
                return ResourceManager.GetString("ZeichenVerfuegbar", resourceCulture);
            }
        }
        
        public static string ZeitAnzeige {
            get {
                return ResourceManager.GetString("ZeitAnzeige", resourceCulture);
            }
        }
        
        public static string ZeitbuchungAbschliessen {
            get {
                return ResourceManager.GetString("ZeitbuchungAbschliessen", resourceCulture);
            }
        }
        
        public static string ZeitbuchungAktuell {
            get {
                return ResourceManager.GetString("ZeitbuchungAktuell", resourceCulture);
            }
        }
        
        public static string ZeitbuchungArbeitszeit {
            get {
                return ResourceManager.GetString("ZeitbuchungArbeitszeit", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBemerkung {
            get {
                return ResourceManager.GetString("ZeitbuchungBemerkung", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBemerkungPflicht {
            get {
                return ResourceManager.GetString("ZeitbuchungBemerkungPflicht", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBemerkungZuLang {
            get {
                return ResourceManager.GetString("ZeitbuchungBemerkungZuLang", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBis {
            get {
                return ResourceManager.GetString("ZeitbuchungBis", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBitteWaehlen {
            get {
                return ResourceManager.GetString("ZeitbuchungBitteWaehlen", resourceCulture);
            }
        }
        
        public static string ZeitbuchungBuchen {
            get {
                return ResourceManager.GetString("ZeitbuchungBuchen", resourceCulture);
            }
        }
        
        public static string Zeitbuchungen {
            get {
                return ResourceManager.GetString("Zeitbuchungen", resourceCulture);
            }
        }
        
        public static string ZeitbuchungFehler {
            get {
                return ResourceManager.GetString("ZeitbuchungFehler", resourceCulture);
            }
        }
        
        public static string ZeitbuchungFehlerKeineAuswahl {
            get {
                return ResourceManager.GetString("ZeitbuchungFehlerKeineAuswahl", resourceCulture);
            }
        }
        
        public static string ZeitbuchungFeierabend {
            get {
                return ResourceManager.GetString("ZeitbuchungFeierabend", resourceCulture);
            }
        }
        
        public static string ZeitbuchungKeineAenderung {
            get {
                return ResourceManager.GetString("ZeitbuchungKeineAenderung", resourceCulture);
            }
        }
        
        public static string ZeitbuchungLeistung {
            get {
                return ResourceManager.GetString("ZeitbuchungLeistung", resourceCulture);
            }
        }
        
        public static string ZeitbuchungOrdner {
            get {
                return ResourceManager.GetString("ZeitbuchungOrdner", resourceCulture);
            }
        }
        
        public static string ZeitbuchungStandortAktivieren {
            get {
                return ResourceManager.GetString("ZeitbuchungStandortAktivieren", resourceCulture);
            }
        }
        
        public static string ZeitbuchungStandortErklaerung {
            get {
                return ResourceManager.GetString("ZeitbuchungStandortErklaerung", resourceCulture);
            }
        }
        
        public static string ZeitbuchungStandortZugriffGewaehren {
            get {
                return ResourceManager.GetString("ZeitbuchungStandortZugriffGewaehren", resourceCulture);
            }
        }
        
        public static string ZeitbuchungStandortZugriffGewaehrenIOS {
            get {
                return ResourceManager.GetString("ZeitbuchungStandortZugriffGewaehrenIOS", resourceCulture);
            }
        }
        
        public static string ZeitbuchungUnbezahlteArbeitszeit {
            get {
                return ResourceManager.GetString("ZeitbuchungUnbezahlteArbeitszeit", resourceCulture);
            }
        }
        
        public static string ZeitbuchungVon {
            get {
                return ResourceManager.GetString("ZeitbuchungVon", resourceCulture);
            }
        }
        
        public static string ZeitbuchungZusatzinformationen {
            get {
                return ResourceManager.GetString("ZeitbuchungZusatzinformationen", resourceCulture);
            }
        }
        
        public static string Zeitdaten {
            get {
                return ResourceManager.GetString("Zeitdaten", resourceCulture);
            }
        }
        
        public static string ZeitdatenArbeitsbeginn {
            get {
                return ResourceManager.GetString("ZeitdatenArbeitsbeginn", resourceCulture);
            }
        }
        
        public static string ZeitdatenArbeitsende {
            get {
                return ResourceManager.GetString("ZeitdatenArbeitsende", resourceCulture);
            }
        }
        
        public static string ZeitdatenDauer {
            get {
                return ResourceManager.GetString("ZeitdatenDauer", resourceCulture);
            }
        }
        
        public static string ZeitdatenJetzt {
            get {
                return ResourceManager.GetString("ZeitdatenJetzt", resourceCulture);
            }
        }
        
        public static string ZeitdatenLaufendeBuchung {
            get {
                return ResourceManager.GetString("ZeitdatenLaufendeBuchung", resourceCulture);
            }
        }
        
        public static string ZeitdatenLaufenderTag {
            get {
                return ResourceManager.GetString("ZeitdatenLaufenderTag", resourceCulture);
            }
        }
        
        public static string ZeitdatenMitarbeiter {
            get {
                return ResourceManager.GetString("ZeitdatenMitarbeiter", resourceCulture);
            }
        }
        
        public static string ZeitdatenOeffnenFehler {
            get {
                return ResourceManager.GetString("ZeitdatenOeffnenFehler", resourceCulture);
            }
        }
        
        public static string ZeitdatenPause {
            get {
                return ResourceManager.GetString("ZeitdatenPause", resourceCulture);
            }
        }
        
        public static string ZeitdatenTageRueckwirkend {
            get {
                return ResourceManager.GetString("ZeitdatenTageRueckwirkend", resourceCulture);
            }
        }
        
        public static string ZeitdatenUebernahmeFormularEinstellung {
            get {
                return ResourceManager.GetString("ZeitdatenUebernahmeFormularEinstellung", resourceCulture);
            }
        }
        
        public static string ZeitdatenUebernahmeFormularTitel {
            get {
                return ResourceManager.GetString("ZeitdatenUebernahmeFormularTitel", resourceCulture);
            }
        }
        
        public static string Zuklappen {
            get {
                return ResourceManager.GetString("Zuklappen", resourceCulture);
            }
        }
        
        public static string Zusammenfassung {
            get {
                return ResourceManager.GetString("Zusammenfassung", resourceCulture);
            }
        }
    }
}
