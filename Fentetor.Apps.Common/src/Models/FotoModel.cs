/*
 * Pairs photo bytes with a coordinate; the bytes stay replaceable, while the coordinate is fixed
 * at construction.
 */
using Fentetor.BusinessLayer.Domainmodel.ReadOnly;

namespace Fentetor.Apps.Common.Models
{
    public class FotoModel
    {
        public FotoModel(byte[] data, IGeokoordinate koordinate)
        {
            Data = data;
            Koordinate = koordinate;
        }

        public byte[] Data { get; set; }
        public IGeokoordinate Koordinate { get; }
    }
}
