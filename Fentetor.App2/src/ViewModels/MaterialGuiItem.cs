/*
 * Display row for one material master record. The constructor copies the fields from an
 * `IMaterial` and takes the unit abbreviation separately; the two price strings append a euro sign
 * to the raw decimal. `Menge` is not set by the constructor and starts at 0.
 */
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.App2.ViewModels
{
    public class MaterialGuiItem
    {
        public MaterialId Id { get; set; }
        public string Bezeichnung { get; set; }
        public string Nummer { get; set; }
        public string Langtext { get; set; }
        public decimal Einkaufspreis { get; set; }
        public string EinkaufspreisString => $"{Einkaufspreis} €";
        public decimal Verkaufspreis { get; set; }
        public string VerkaufspreisString => $"{Verkaufspreis} €";
        public string EinheitKuerzel { get; set; }
        public decimal Menge { get; set; }

        public MaterialGuiItem(IMaterial material, string einheitKuerzel)
        {
            // The ID from `IMaterial` is cast to the typed `MaterialId`.
            Id = (MaterialId)material.Id;
            Bezeichnung = material.Bezeichnung;
            Nummer = material.Nummer;
            Langtext = material.Langtext;
            Einkaufspreis = material.Einkaufspreis;
            Verkaufspreis = material.Verkaufspreis;
            EinheitKuerzel = einheitKuerzel;
        }
    }
}
