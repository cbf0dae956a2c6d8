
namespace Fentetor.App2.Models
{
    /// <summary>
    /// Material im Bearbeitungs-Formular.
    /// </summary>
    public class FormularMaterialModel 
    {
        /// <summary>
        /// Gets the material identifier.
        /// </summary>
        /// <value>
        /// The material identifier.
        /// </value>
        public int MaterialId { get; }

        /// <summary>
        /// Gets the artikelnummer.
        /// </summary>
        /// <value>
        /// The artikelnummer.
        /// </value>
        public string Artikelnummer { get; }

        /// <summary>
        /// Gets the bezeichnung.
        /// </summary>
        /// <value>
        /// The bezeichnung.
        /// </value>
        public string Bezeichnung { get; }

        /// <summary>
        /// Gets the einzelpreis.
        /// </summary>
        /// <value>
        /// The einzelpreis.
        /// </value>
        public float Einzelpreis { get; }

        public override string ToString()
        {
            return string.Format("Nr: {0}, Bez: {1}", Artikelnummer,Bezeichnung);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormularMaterialModel"/> class.
        /// </summary>
        /// <param name="materialId">The material identifier.</param>
        /// <param name="artikelnummer">The artikelnummer.</param>
        /// <param name="bezeichnung">The bezeichnung.</param>
        /// <param name="einzelpreis">The einzelpreis.</param>
        public FormularMaterialModel(int materialId, string artikelnummer, string bezeichnung, float einzelpreis)
        {
            MaterialId = materialId;
            Artikelnummer = artikelnummer;
            Bezeichnung = bezeichnung;
            Einzelpreis = einzelpreis;
        }

        /// <summary>
        /// Identity is MaterialId only. Two instances with different prices or texts still compare
        /// equal.
        /// </summary>
        protected bool Equals(FormularMaterialModel other)
        {
            return MaterialId == other.MaterialId;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a subclass instance never equals a base
            // instance with the same id.
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((FormularMaterialModel) obj);
        }

        /// <summary>
        /// Implements the ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(FormularMaterialModel left, FormularMaterialModel right)
        {
            // Two null operands compare equal; a single null operand compares unequal.
            return Equals(left, right);
        }

        /// <summary>
        /// Implements the !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(FormularMaterialModel left, FormularMaterialModel right)
        {
            // Two null operands are not unequal; a single null operand is. This mirrors the ==
            // operator above.
            return !Equals(left, right);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash is the id itself, which keeps it consistent with Equals. Equal ids always
            // hash alike.
            return MaterialId;
        }
    }
}
