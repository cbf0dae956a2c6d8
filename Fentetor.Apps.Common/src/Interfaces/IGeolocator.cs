/*
 * Position contract with two events carrying an IGeoposition. RequestPosition returns nothing to
 * its caller, and the events are the interface's way to deliver positions. RequestPosition takes
 * timeout and maxAlter as NodaTime Duration values and genauigkeit as a TaggedInt<Meter>.
 */
using System.Threading.Tasks;

using Fentetor.BusinessLayer.Data.Tagged;
using Fentetor.BusinessLayer.Domainmodel;
using Fentetor.BusinessLayer.Domainmodel.ReadOnly;
using Fentetor.BusinessLayer.Domainmodel.Units;

using NodaTime;

namespace Fentetor.Apps.Common.Interfaces
{
    public delegate void ProcessPositionHandler(IGeoposition pos);

    public interface IGeolocator
    {
        event ProcessPositionHandler UpdatePositionEvent;
        event ProcessPositionHandler ProcessPositionEvent;

        Task<bool> ShouldShowRationalePopupAsync();
        Task<EPositionStatus> GetPositionActiveAsync();
        Task<IErfassteGeoposition> GetLastPositionAsync();
        void RequestPosition(Duration timeout, TaggedInt<Meter> genauigkeit, Duration maxAlter);
    }
}
