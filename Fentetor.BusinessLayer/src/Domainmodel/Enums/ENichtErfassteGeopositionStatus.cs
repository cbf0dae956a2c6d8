namespace Fentetor.BusinessLayer.Domainmodel.Enums
{
    /// <summary>
    ///    Gibt den Status eines HttpGetPositionRequest wieder.
    /// </summary>
    public enum ENichtErfassteGeopositionStatus
    {
        /// <summary>
        ///     Noch nicht ausgeführt.
        /// </summary>
        Inaktiv = 0,

        /// <summary>
        ///     Abfrage auf der Serverseite aktiv.
        /// </summary>
        Aktiv = 1,

        /// <summary>
        ///     Geozone gesperrt: Rückmeldung der Serverseite.
        /// </summary>
        Gesperrt = 2,
        
        /// <summary>
        ///     Geoabfrage nicht in der vorgegebenen Zeit (i.d.R. 20-30 sec.) erbracht.
        /// </summary>
        Timeout = 3,
        
        /// <summary>
        ///     Ungenaue Abfrage (zu viele Erfassungspunkte), Rückmeldung der Serverseite.
        /// </summary>
        Ungenau = 4,

        /// <summary>
        ///     Abfrage nicht aktuell, einige Minuten alte Geoposition, i.d.R. GPS-Fehlermeldung.
        /// </summary>
        ZuAlt = 5,

        /// <summary>
        ///     Zeitbuchung zu kurz nach dem Kommen bzw. zu kurz vor dem Gehen, Rückmeldung der Serverseite (12.11.2015).
        /// </summary>
        ZuNeu = 6,

        /// <summary>
        ///     Technischer Fehler auf Serverseite.
        /// </summary>
        Fehler = 7
    }
}
