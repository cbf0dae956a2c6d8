/*
 * A Handauftrag with both an int Id and a Guid Uuid, a parent id, a name, a status and a transfer
 * flag.
 */
using System;

namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IHandauftrag : IEntity<int>
    {
        Guid Uuid { get; set; }

        int VaterId { get; set; }

        string Bezeichnung { get; set; }

        Handauftragsstatus Handauftragsstatus { get; set; }

        bool IstUebertragen { get; set; }
    }
}
