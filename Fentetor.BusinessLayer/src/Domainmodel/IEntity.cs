/*
 * Base contract for entities with a settable Id of type T, such as int or Guid.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface IEntity<T>
    {
        T Id { get; set; }
    }
}
