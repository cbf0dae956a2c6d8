/*
 * Plain name and value pair describing one configuration entry.
 */
namespace Fentetor.App2.ViewModels
{
    public class EinstellungModel
    {
        public string Name { get; set; }
        public string Wert { get; set; }
    }
}
