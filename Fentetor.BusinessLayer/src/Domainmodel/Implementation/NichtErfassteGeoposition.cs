/*
 * Immutable state for a geoposition that was not recorded, carrying only a status. The
 * parameterless constructor chains to the main one with Inaktiv.
 */
using Fentetor.BusinessLayer.Domainmodel.Enums;
using Fentetor.BusinessLayer.Domainmodel.ReadOnly;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	public class NichtErfassteGeoposition : INichtErfassteGeoposition
	{
		public ENichtErfassteGeopositionStatus Status { get; }
		public NichtErfassteGeoposition(ENichtErfassteGeopositionStatus status) => Status = status;
		public NichtErfassteGeoposition() : this(ENichtErfassteGeopositionStatus.Inaktiv) { }

		public override string ToString() => $"NichtErfassteGeoposition(Status={Status})";
	}
}
