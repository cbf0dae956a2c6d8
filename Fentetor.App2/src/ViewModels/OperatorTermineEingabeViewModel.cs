/*
 * Declares two enums: validation outcomes and four kinds of extra information.
 */
using Xamarin.Forms;
using Fentetor.Apps.Common;
using Fentetor.Utils.Extensions;
using Fentetor.Utils;
using NodaTime;
using Fentetor.Apps.Common.Logging;
using Fentetor.BusinessLayer;
using Rg.Plugins.Popup.Services;

namespace Fentetor.App2.ViewModels
{
    public enum Validierungsstatus
    {
        /// <summary>
        /// Being first, this is value 0, so a default Validierungsstatus reads as ValidierungOk.
        /// </summary>
        ValidierungOk,
        KeinAuftragLeistung,
        EinzigesTeamKeineMitarbeiter,
        EinzigesTeamBuchungGleich,
        PlichtbemerkungFehlt
    }

    public enum Zusatzinfos
    {
        /// <summary>
        /// Keine is value 0 and thus the default.
        /// </summary>
        Keine,
        Bemerkung,
        Verpflegung,
        BemerkungUndVerpflegung
    }
}
