/*
 * Declares a builder that collects child–parent pairs through chained Append calls and turns them
 * into trees with Build.
 */
using System.Collections.Generic;
using Fentetor.Utils;
using Fentetor.Utils.Trees;

namespace Fentetor.BusinessLayer.Data
{
    public interface ITreeBuilder<T>
    {
        ITreeBuilder<T> Append(T child, T parent);
        IReadOnlyCollection<TreeNode<T>> Build();
    }
}
