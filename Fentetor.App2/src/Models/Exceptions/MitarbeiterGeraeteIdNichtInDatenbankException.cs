using System;

namespace Fentetor.App2.Models.Exceptions
{
    /// <summary>
    /// GeräteId aus Einstellungen nicht in Datenbank.
    /// </summary>
    public class MitarbeiterGeraeteIdNichtInDatenbankException : Exception
    {
        /// <summary>
        /// Die ursächliche GeräteId.
        /// </summary>
        /// <value>
        /// The gerä TeId.
        /// </value>
        public int GeraeteId { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MitarbeiterGeraeteIdNichtInDatenbankException"/> class.
        /// </summary>
        /// <param name="geraeteId">The gerä te identifier.</param>
        public MitarbeiterGeraeteIdNichtInDatenbankException(int geraeteId)
        {
            // No message is passed to the base constructor. Only GeraeteId tells which device id
            // was not found.
            GeraeteId = geraeteId;
        }
    }
}
