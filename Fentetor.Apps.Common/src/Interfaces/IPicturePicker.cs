/*
 * Picks pictures asynchronously and returns fotos and a fehler string list as one tuple.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Fentetor.Apps.Common.Models;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IPicturePicker
    {
        Task<(List<FotoModel> fotos, List<string> fehler)> GetImageStreamAsync();
    }
}
