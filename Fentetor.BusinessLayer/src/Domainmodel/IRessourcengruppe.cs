/*
 * A resource group identified by an int, with a name.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IRessourcengruppe : IEntity<int>
    {
        string Bezeichnung { get; set; }
    }
}
