/*
 * Memberless class; it can serve only as a type, such as a unit tag.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Units
{
	public class Sekunden
	{
	}
}
