/*
 * Adds nothing to Auftrag; it differs only by its runtime type.
 */
using NodaTime;
using Fentetor.Utils.Containers;

namespace Fentetor.BusinessLayer.Domainmodel.Implementation
{
	internal class Auftragsordner : Auftrag
	{
	}
}
