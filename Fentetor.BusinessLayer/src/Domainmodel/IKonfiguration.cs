/*
 * A key/value setting whose string Wert is paired with an ETyp telling its value type.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IKonfiguration : IEntity<int>
    {
        string KeyId { get; set; }

        string Wert { get; set; }

        ETyp Typ { get; set; }
    }
}
