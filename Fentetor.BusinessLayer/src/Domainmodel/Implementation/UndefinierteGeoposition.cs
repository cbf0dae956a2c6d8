/*
 * Sealed marker for an unknown position; it carries no coordinates, only a status name constant.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	public sealed class UndefinierteGeoposition : IGeoposition
	{
		public const string Statusname = "Undefiniert";
		public override string ToString() => "UndefinierteGeoposition";
	}
}
