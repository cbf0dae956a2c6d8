/*
 * Pairs a text snippet with its int id; both are set by the constructor and stay writable.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Textbaustein : ITextbaustein
    {
        public Textbaustein(int id, string text)
        {
            Id = id;
            Text = text;
        }

        public int Id { get; set; }

        public string Text { get; set; }
    }
}
