/*
 * Converter for BenutzeranmeldungId: From reads its int Value, and Into casts an int back to the
 * id.
 */
using Fentetor.Utils.Containers;
using NodaTime;

namespace Fentetor.BusinessLayer.Domainmodel.Identities
{
    public readonly struct WrappedBenutzeranmeldungId : IWrapped<BenutzeranmeldungId, int>
    {
        public int From(BenutzeranmeldungId wrap) => wrap.Value;
        public BenutzeranmeldungId Into(int wrapped) => (BenutzeranmeldungId)wrapped;
    }

}
