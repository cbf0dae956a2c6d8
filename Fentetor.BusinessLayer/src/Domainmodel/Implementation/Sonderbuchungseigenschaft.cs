/*
 * Stores one string property of a special booking as a key and a value. The two-argument
 * constructor sets Id to 0, the same value the three-argument one would store for id 0.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
    public class Sonderbuchungseigenschaft : ISonderbuchungseigenschaft
    {
        public Sonderbuchungseigenschaft(int id, string eigenschaftKey, string stringValue)
        {
            Id = id;
            EigenschaftKey = eigenschaftKey;
            EigenschaftStringValue = stringValue;
        }

        public Sonderbuchungseigenschaft(string eigenschaftKey, string stringValue)
        {
            Id = 0;
            EigenschaftKey = eigenschaftKey;
            EigenschaftStringValue = stringValue;
        }

        public int Id { get; set; }

        public string EigenschaftKey { get; set; }

        public string EigenschaftStringValue { get; set; }
    }
}
