/*
 * Contract for saved intermediate states of forms: listed, created from order and form details
 * plus the entered data as a string, stored, and deleted by int id with an int result.
 */
using Fentetor.BusinessLayer.Domainmodel;
using NodaTime;
using System;
using System.Collections.Generic;

namespace Fentetor.DatabaseLayer.Common.Interfaces
{
    /// <summary>
    /// Zugriff auf Zwischenstaende von Formularen in der Datenbank.
    /// </summary>
    public interface IFormularzwischenstandRepository
    {
        IEnumerable<IFormularzwischenstand> GetAlleFormularzwischenstaende();

        IFormularzwischenstand CreateFormularzwischenstand(int? auftragsId, Guid? handauftragsId, string auftragsbezeichnung, string formularname, string formulartitel, ZonedDateTime zeitstempel, string eingabedaten);

        void StoreFormularzwischenstand(IFormularzwischenstand zwischenstand);

        int DeleteFormularzwischenstand(int zwischenstandId);
    }
}
