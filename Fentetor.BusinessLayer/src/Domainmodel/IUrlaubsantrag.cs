/*
 * A leave request keyed by Guid covering VonDatum to BisDatum, with applicant, optional approver,
 * remarks, deputy text and timestamps. Besides the settable fields it offers the operations
 * Stellen, Genehmigen, Ablehnen, Stornieren and Loeschen.
 */
using Fentetor.BusinessLayer.Domainmodel.Identities;
using Fentetor.BusinessLayer.Domainmodel.Types;
using NodaTime;
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IUrlaubsantrag : IEntity<Guid>
    {
        LocalDate VonDatum { get; set; }

        LocalDate BisDatum { get; set; }

        ETagesbewertung Tagesbewertung { get; set; }

        Abbautyp Abbautyp { get; set; }

        LocalDate Antragsdatum { get; set; }

        EUrlaubsantragstatus Antragstatus { get; set; }

        RessourceId AntragstellerId { get; set; }

        IMitarbeiter Antragsteller { get; set; }

        /// <summary>
        /// GenehmigerId is optional, and the approver's name is also held as text in
        /// GenehmigerVollerName.
        /// </summary>
        BenutzerId? GenehmigerId { get; set; }

        IBenutzer Genehmiger { get; set; }

        string GenehmigerVollerName { get; set; }

        string BemerkungAntragsteller { get; set; }

        string BemerkungGenehmiger { get; set; }

        string Vertretung { get; set; }

        Instant LetzteAenderungZeitpunkt { get; set; }

        /// <summary>
        /// Abgleichszeitpunkt is nullable, unlike LetzteAenderungZeitpunkt.
        /// </summary>
        Instant? Abgleichszeitpunkt { get; set; }

        void Stellen();

        /// <summary>
        /// Genehmigen, Ablehnen and Stornieren each take a BenutzerId and a remark, while Stellen
        /// and Loeschen take no arguments.
        /// </summary>
        void Genehmigen(BenutzerId benutzerId, string bemerkung);

        void Ablehnen(BenutzerId benutzerId, string bemerkung);

        void Stornieren(BenutzerId benutzerId, string bemerkung);

        void Loeschen();
    }
}
