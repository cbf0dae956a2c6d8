/*
 * Contract pairing an async page-opening method, taking a MaterialBaumViewModel and a flag, with
 * the INavigation that implementers expose.
 */
using Fentetor.App2.ViewModels;
using Xamarin.Forms;

namespace Fentetor.App2.Interfaces
{
    public interface IMaterialBearbeitenViewModel
    {
        System.Threading.Tasks.Task BearbeitenPageOeffnenAsync(MaterialBaumViewModel materialBaumViewModel, bool fromMaterialstamm);
        INavigation Navigation { get; }
    }
}
