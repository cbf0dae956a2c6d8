/*
 * One key/value property of a special booking, with the value stored as a string.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ISonderbuchungseigenschaft : IEntity<int>
    {
        string EigenschaftKey { get; set; }

        string EigenschaftStringValue { get; set; }
    }
}
