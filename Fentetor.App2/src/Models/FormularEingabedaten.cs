using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Fentetor.Utils;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Hier werden die HTML Inhalte vom Server auf die globale Listen verteilt. (Download_Html)
    /// </summary>
    public class FormularEingabedaten
    {
        /// <summary>
        /// Gets or sets the HTML form elements.
        /// </summary>
        /// <value>
        /// The HTML form elements.
        /// </value>
        public List<HtmlFormElement> HtmlFormElements { get; set; }

        /// <summary>
        /// Gets or sets the zeiten view models.
        /// </summary>
        /// <value>
        /// The zeiten view models.
        /// </value>
        public Dictionary<int, IEnumerable<FormularZeitenzeileEditModel>> ZeitenViewModels { get; set; }

        /// <summary>
        /// Gets or sets the material view models.
        /// </summary>
        /// <value>
        /// The material view models.
        /// </value>
        public Dictionary<int, IEnumerable<FormularMaterialzeileEditModel>> MaterialViewModels { get; set; }
    }
}
