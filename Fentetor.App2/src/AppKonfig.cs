/*
 * Declares the app's typed configuration keys and gives each one a default value through the
 * Konfig base class. Each key is a static TypedKey<T>. Its name comes from nameof, so the stored
 * key string is the same as the field name. The constructor hands the database service and logger
 * to the base class. It then registers every declared key exactly once with a default, using
 * AddKonfigBool, AddKonfigInt or AddKonfigString to match the key's type. Laden is called only
 * after all of these registrations.
 */
using Fentetor.Apps.Common.Konfiguration;
using Fentetor.BusinessLayer.Data;
using Fentetor.DatabaseLayer.Common.Interfaces;
using Fentetor.Apps.Common.Logging;

namespace Fentetor.App2
{
    public class AppKonfig : Konfig
    {
        #region Keys
        /// <summary>
        /// Possible values of the int key Bemerkungsfeld. The key is stored as a plain int, not as
        /// this enum. Its default of 0 therefore casts to Deaktiviert, and 2 casts to Pflichtfeld.
        /// </summary>
        public enum EBemerkungsfeld
        {
            Deaktiviert = 0,
            Aktiviert = 1,
            Pflichtfeld = 2
        }

        /// <summary>
        /// Possible values of the int key MaterialbuchungScannenModus. QrAnnexus is the only
        /// member, and its value 0 matches that key's default.
        /// </summary>
        public enum EMaterialbuchungScannenModus
        {
            QrAnnexus = 0
        }
        /// <summary>
        /// Each key string is produced by nameof. Renaming a field therefore also renames the key
        /// that is registered and looked up. A new key must also be registered in the constructor
        /// with the Add method that matches its type.
        /// </summary>
        public static TypedKey<bool> AbgleichArbeitsbeginnZeitdaten = new TypedKey<bool>(nameof(AbgleichArbeitsbeginnZeitdaten));
        public static TypedKey<bool> AbgleichArbeitsbeginnStammdaten = new TypedKey<bool>(nameof(AbgleichArbeitsbeginnStammdaten));
        public static TypedKey<bool> AbgleichNachBuchungZeitdaten = new TypedKey<bool>(nameof(AbgleichNachBuchungZeitdaten));
        public static TypedKey<bool> AbgleichNachBuchungStammdaten = new TypedKey<bool>(nameof(AbgleichNachBuchungStammdaten));
        public static TypedKey<bool> AbgleichArbeitsendeZeitdaten = new TypedKey<bool>(nameof(AbgleichArbeitsendeZeitdaten));
        public static TypedKey<bool> AbgleichArbeitsendeStammdaten = new TypedKey<bool>(nameof(AbgleichArbeitsendeStammdaten));
        /// <summary>
        /// The Abgleich keys come in pairs that separate Zeitdaten from Stammdaten. Each pair is
        /// tied to one moment: start of work, after a booking, or end of work.
        /// </summary>
        public static TypedKey<bool> AbgleichMedienMitZeitdaten = new TypedKey<bool>(nameof(AbgleichMedienMitZeitdaten));
        public static TypedKey<bool> AuftragScannen = new TypedKey<bool>(nameof(AuftragScannen));
        /// <summary>
        /// Holds an EBemerkungsfeld value as an int, with 0, 1 or 2 as the declared values.
        /// </summary>
        public static TypedKey<int> Bemerkungsfeld = new TypedKey<int>(nameof(Bemerkungsfeld));
        public static TypedKey<bool> FormularerfassungAktiv = new TypedKey<bool>(nameof(FormularerfassungAktiv));
        public static TypedKey<bool> MaterialbuchungenRabattInProzent = new TypedKey<bool>(nameof(MaterialbuchungenRabattInProzent));
        public static TypedKey<bool> MaterialbuchungenVerkaufspreis = new TypedKey<bool>(nameof(MaterialbuchungenVerkaufspreis));
        public static TypedKey<bool> MaterialbuchungMitStammdaten = new TypedKey<bool>(nameof(MaterialbuchungMitStammdaten));
        public static TypedKey<bool> MaterialbuchungScannen = new TypedKey<bool>(nameof(MaterialbuchungScannen));
        /// <summary>
        /// Holds an EMaterialbuchungScannenModus value as an int.
        /// </summary>
        public static TypedKey<int> MaterialbuchungScannenModus = new TypedKey<int>(nameof(MaterialbuchungScannenModus));
        public static TypedKey<bool> PositionAktiv = new TypedKey<bool>(nameof(PositionAktiv));
        /// <summary>
        /// The three Position numbers have defaults of 100, 300 and 60, set in the constructor.
        /// </summary>
        public static TypedKey<int> PositionGenauigkeitMeter = new TypedKey<int>(nameof(PositionGenauigkeitMeter));
        public static TypedKey<int> PositionMaxAlterSekunden = new TypedKey<int>(nameof(PositionMaxAlterSekunden));
        public static TypedKey<int> PositionTimeoutSekunden = new TypedKey<int>(nameof(PositionTimeoutSekunden));
        public static TypedKey<int> ZeitdatenTage = new TypedKey<int>(nameof(ZeitdatenTage));
        public static TypedKey<bool> ZeitdatenAktiviert = new TypedKey<bool>(nameof(ZeitdatenAktiviert));
        public static TypedKey<bool> ZeiterfassungAktiv = new TypedKey<bool>(nameof(ZeiterfassungAktiv));
        public static TypedKey<bool> FeatureAuftragsinfo = new TypedKey<bool>(nameof(FeatureAuftragsinfo));
        public static TypedKey<bool> FeatureAnwesenheitsliste = new TypedKey<bool>(nameof(FeatureAnwesenheitsliste));
        public static TypedKey<bool> FeatureFormular = new TypedKey<bool>(nameof(FeatureFormular));
        public static TypedKey<bool> FeatureFormularSpeichern = new TypedKey<bool>(nameof(FeatureFormularSpeichern));
        public static TypedKey<bool> FeatureFoto = new TypedKey<bool>(nameof(FeatureFoto));
        public static TypedKey<bool> FeatureHandauftrag = new TypedKey<bool>(nameof(FeatureHandauftrag));
        public static TypedKey<bool> FeatureMaterialerfassung = new TypedKey<bool>(nameof(FeatureMaterialerfassung));
        public static TypedKey<bool> FeatureMultikolonne = new TypedKey<bool>(nameof(FeatureMultikolonne));
        public static TypedKey<bool> FeaturePosition = new TypedKey<bool>(nameof(FeaturePosition));
        public static TypedKey<bool> FeatureUrlaubsantrag = new TypedKey<bool>(nameof(FeatureUrlaubsantrag));
        public static TypedKey<bool> FeatureUebernachtung = new TypedKey<bool>(nameof(FeatureUebernachtung));
        public static TypedKey<bool> FeatureSaldoliste = new TypedKey<bool>(nameof(FeatureSaldoliste));
        public static TypedKey<bool> FeatureVerpflegungsmehraufwand = new TypedKey<bool>(nameof(FeatureVerpflegungsmehraufwand));
        public static TypedKey<bool> FeatureTermin = new TypedKey<bool>(nameof(FeatureTermin));
        public static TypedKey<bool> FeatureZeitbuchung = new TypedKey<bool>(nameof(FeatureZeitbuchung));
        public static TypedKey<bool> BenutzerFormularPausenmeldung = new TypedKey<bool>(nameof(BenutzerFormularPausenmeldung));
        public static TypedKey<bool> TageOhneTermineUeberspringen = new TypedKey<bool>(nameof(TageOhneTermineUeberspringen));
        /// <summary>
        /// The two version keys are ints with a default of 0. The blocked versions key below is a
        /// single string rather than a list.
        /// </summary>
        public static TypedKey<int> App2MinAllowedVersion = new TypedKey<int>(nameof(App2MinAllowedVersion));
        public static TypedKey<int> App2MinRecommendedVersion = new TypedKey<int>(nameof(App2MinRecommendedVersion));

        public static TypedKey<string> App2BlockedVersions = new TypedKey<string>(nameof(App2BlockedVersions));

        #endregion Keys

        /// <summary>
        /// The base constructor receives the database service and logger before any key is added.
        /// This means the registrations below run against a Konfig that is already set up.
        /// </summary>
        public AppKonfig(IDatabaseService dbServ, Logger logger) : base(dbServ, logger)
        {
            // Defaults for the sync flags. At the start and end of work, both Zeitdaten and
            // Stammdaten are on. After a booking, only Zeitdaten is on. Media sync with Zeitdaten
            // is off.
            AddKonfigBool(AbgleichArbeitsbeginnZeitdaten, true);
            AddKonfigBool(AbgleichArbeitsbeginnStammdaten, true);
            AddKonfigBool(AbgleichNachBuchungZeitdaten, true);
            AddKonfigBool(AbgleichNachBuchungStammdaten, false);
            AddKonfigBool(AbgleichArbeitsendeZeitdaten, true);
            AddKonfigBool(AbgleichArbeitsendeStammdaten, true);
            AddKonfigBool(AbgleichMedienMitZeitdaten, false);
            AddKonfigBool(AuftragScannen, false);
            // A default of 0 is EBemerkungsfeld.Deaktiviert.
            AddKonfigInt(Bemerkungsfeld, 0);
            AddKonfigBool(FormularerfassungAktiv, true);
            AddKonfigBool(MaterialbuchungenRabattInProzent, false);
            AddKonfigBool(MaterialbuchungenVerkaufspreis, false);
            AddKonfigBool(MaterialbuchungMitStammdaten, false);
            AddKonfigBool(MaterialbuchungScannen, false);
            // A default of 0 is EMaterialbuchungScannenModus.QrAnnexus.
            AddKonfigInt(MaterialbuchungScannenModus, 0);
            // Position is active by default. The defaults are 100 for accuracy, 300 for maximum
            // age and 60 for timeout, with units as given by the key names.
            AddKonfigBool(PositionAktiv, true);
            AddKonfigInt(PositionGenauigkeitMeter, 100);
            AddKonfigInt(PositionMaxAlterSekunden, 300);
            AddKonfigInt(PositionTimeoutSekunden, 60);
            // ZeitdatenTage has a default of 10.
            AddKonfigInt(ZeitdatenTage, 10);
            AddKonfigBool(ZeitdatenAktiviert, true);
            AddKonfigBool(ZeiterfassungAktiv, true);
            // Of the Feature flags, only Handauftrag, Saldoliste and Zeitbuchung default to true.
            // All the others default to false. The order here differs from the declaration order:
            // Anwesenheitsliste comes before Auftragsinfo.
            AddKonfigBool(FeatureAnwesenheitsliste, false);
            AddKonfigBool(FeatureAuftragsinfo, false);
            AddKonfigBool(FeatureFormular, false);
            AddKonfigBool(FeatureFormularSpeichern, false);
            AddKonfigBool(FeatureFoto, false);
            AddKonfigBool(FeatureHandauftrag, true);
            AddKonfigBool(FeatureMaterialerfassung, false);
            AddKonfigBool(FeatureMultikolonne, false);
            AddKonfigBool(FeaturePosition, false);
            AddKonfigBool(FeatureUrlaubsantrag, false);
            AddKonfigBool(FeatureUebernachtung, false);
            AddKonfigBool(FeatureSaldoliste, true);
            AddKonfigBool(FeatureVerpflegungsmehraufwand, false);
            AddKonfigBool(FeatureTermin, false);
            AddKonfigBool(FeatureZeitbuchung, true);
            AddKonfigBool(BenutzerFormularPausenmeldung, true);
            AddKonfigBool(TageOhneTermineUeberspringen, false);
            // Both version thresholds have a default of 0. The blocked versions string has an
            // empty default.
            AddKonfigInt(App2MinAllowedVersion, 0);
            AddKonfigInt(App2MinRecommendedVersion, 0);
            AddKonfigString(App2BlockedVersions, "");
            // Called after every key above has been registered, so that the loading step can see
            // all of them with their defaults.
            Laden();
        }
    }
}
