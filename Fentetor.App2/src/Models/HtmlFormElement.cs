using System;

namespace Fentetor.App2.Models
{
    /// <summary>
    /// Für HTML Titeldaten (H1, H2)
    /// </summary>
    /// <seealso cref="FormularEingabedaten.HtmlFormElements"/>
    public class HtmlFormElement
    {
        /// <summary>
        /// Name, den der User als Titel sieht.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public FormElementType Type { get; set; }

        /// <summary>
        /// Wert des HTML Eingabefelds.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }
    }
}
