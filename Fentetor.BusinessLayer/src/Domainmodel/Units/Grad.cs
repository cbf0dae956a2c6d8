/*
 * Empty class in the Units namespace; it declares no members or state.
 */
namespace Fentetor.BusinessLayer.Domainmodel.Units
{
	public class Grad
	{
	}
}
