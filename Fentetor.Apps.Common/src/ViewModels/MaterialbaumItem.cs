/*
 * Display entry for one node of a material tree, either a material or a group, whose label and
 * icon are derived from its data.
 */
using System.Collections.Generic;
using Fentetor.BusinessLayer.Domainmodel.Identities;

namespace Fentetor.Apps.Common.ViewModels
{
    public class MaterialbaumItem
    {
        public MaterialbaumItem(int id, string bezeichnung, string langText, string nummer, bool istGruppe,
            MaterialgruppeId? gruppeId, IReadOnlyCollection<string> materialpfadteile)
        {
            Id = id;
            // Prefixes a non-empty number: nummer "4711" and bezeichnung "Kabel" give "4711
            // Kabel", while an empty nummer leaves just "Kabel". A null nummer is not equal to ""
            // and yields " Kabel".
            Bezeichnung = nummer != "" ? nummer + " " + bezeichnung : bezeichnung;
            LangText = langText;
            IstGruppe = istGruppe;
            GruppeId = gruppeId;
            Materialpfadteile = materialpfadteile;
        }

        public int Id { get; }

        public MaterialgruppeId? GruppeId { get; }

        public string Bezeichnung { get; }

        public bool IstGruppe { get; }

        public bool IstMaterial => !IstGruppe;

        /// <summary>
        ///     Zeigepfad für das oberste Icon in der Materialbaum-Anzeige
        /// </summary>
        public string Source => IstMaterial ? "item_material.png" : "item_auftragsordner.png";
        
        public string LangText { get; }

        /// <summary>
        ///     Liste der Materialpfadteile bezogen auf GruppeId
        /// </summary>
        public IReadOnlyCollection<string> Materialpfadteile { get; set; }
    }
}
