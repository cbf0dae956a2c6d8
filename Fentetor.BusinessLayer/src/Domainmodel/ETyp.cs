/*
 * Names the value types a configuration value can hold, with implicit values 0 to 3.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public enum ETyp
    {
        String,
        Bool,
        Integer,
        Double,
    }
}
