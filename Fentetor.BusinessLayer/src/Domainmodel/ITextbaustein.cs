/*
 * A reusable text snippet with an int id.
 */
namespace Fentetor.BusinessLayer.Domainmodel
{
    public interface ITextbaustein
    {
        int Id { get; set; }

        string Text { get; set; }
    }
}
