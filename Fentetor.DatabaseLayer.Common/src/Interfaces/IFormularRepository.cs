/*
 * Contract for forms and their material bookings. A form is created or fetched by Guid with its
 * material and time bookings attached, and can be stored; material bookings can also exist without
 * a form, be read per order or by change time, and be deleted by Guid.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Formulare und Materialbuchungen in der Datenbank.
    /// </summary>
    public interface IFormularRepository
    {
        void StoreFormular(IFormular formular);

        IFormular CreateOrGetFormular(Guid uuid, Guid? formularvorlageId, int formulartyp, ZonedDateTime zeitstempel, int? auftragsId, Guid? handauftragsId, int erfasserId, string adresse, string projekt, LocalDate? leistungsdatum, string leistungsinfo, string belegnummer, string dateiname, IEnumerable<IMaterialbuchung> materialbuchungen, IEnumerable<IFormularZeitbuchung> zeitbuchungen);

        IEnumerable<IFormular> GetFormulareGeaendertSeit(Instant neuerAls);

        void StoreMaterialbuchung(IMaterialbuchung materialbuchung);

        IEnumerable<IMaterialbuchung> GetAlleMaterialbuchungenOhneFormular();

        /// <summary>
        /// The order is given either by AuftragId or by a manual order Guid; both are nullable.
        /// </summary>
        IEnumerable<IMaterialbuchung> GetAlleMaterialbuchungenOhneFormularFuerAuftrag(AuftragId? auftrId, Guid? handauftragsId);

        IEnumerable<IMaterialbuchung> GetMaterialbuchungenNurAuftragGeaendertSeit(Instant neuerAls);

        int DeleteMaterialbuchungen(IEnumerable<Guid> guidList);
    }
}
