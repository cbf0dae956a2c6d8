/*
 * A resource status row with an int id and a name.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IRessourcenstatus : IEntity<int>
    {
        string Bezeichnung { get; set; }
    }
}
