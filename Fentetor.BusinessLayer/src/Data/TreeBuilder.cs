/*
 * Collects child-to-parent pairs and assembles them into trees of TreeNode values. Append only
 * records pairs. Build groups the pairs by child and creates one node per child. It then starts
 * from each element that is never anyone's parent, attaches it to its parents, and rewrites every
 * ancestor above so they hold the updated node. Roots are the elements that were appended with a
 * null parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.Utils.Trees;

namespace Fentetor.BusinessLayer.Data
{
    public sealed class TreeBuilder<T> : ITreeBuilder<T>
    {
        /// <summary>
        /// Kept in append order. A child may appear with several parents, and a null parent marks a
        /// root.
        /// </summary>
        private readonly List<KeyValuePair<T, T>> _childToParentMappings;

        public TreeBuilder()
            => _childToParentMappings = new List<KeyValuePair<T, T>>();

        /// <summary>
        /// Nothing is checked here; the builder returns itself so calls can chain, and pairs are
        /// only interpreted in Build.
        /// </summary>
        public ITreeBuilder<T> Append(T child, T parent)
        {
            var kvp = new KeyValuePair<T, T>(child, parent);
            _childToParentMappings.Add(kvp);
            return this;
        }

        public IReadOnlyCollection<TreeNode<T>> Build()
        {
            var childToParentLookup = _childToParentMappings
                .ToLookup(kvp => kvp.Key, kvp => kvp.Value);
            // Only elements appended as a child get a node. An element that appears only as a
            // parent fails the ContainsKey checks and is skipped, so each root needs its own
            // Append(root, null).
            var leaves = childToParentLookup.Select(pair => new KeyValuePair<T, TreeNode<T>>
                (pair.Key, TreeNode.Leaf(pair.Key))).ToDictionary(p => p.Key, p => p.Value);

            // Selects the keys that appear in no parent list, i.e. the bottom elements.
            // Intermediate elements get attached when the upward walk from one of these reaches
            // them.
            var orphanPairs = childToParentLookup.Where(grouping => !childToParentLookup.Any(g => g.Contains(grouping.Key)));
            foreach (var orphanPair in orphanPairs)
                AddChildToTree(orphanPair, leaves, childToParentLookup);

            // Example: Append(c, b), Append(b, a), Append(a, null). Here c is the only start; b
            // becomes b[c], then a becomes a[b[c]], and a is returned as the single root.
            return leaves.Where(node => childToParentLookup[node.Key].Any(n => n is null))
                .Select(node => node.Value).ToList();
        }

        private static void AddChildToTree(IGrouping<T, T> childToParent,
            IDictionary<T, TreeNode<T>> elementToTreeNodeMap,
            ILookup<T, T> childToParentLookup)
        {
            foreach (var parent in childToParent.Where(p => p is object && elementToTreeNodeMap.ContainsKey(p)).ToList())
            {
                var child = elementToTreeNodeMap[childToParent.Key];
                var p = elementToTreeNodeMap[parent];
                // The returned node replaces the map entry. Ancestors still hold the previous node
                // p, so UpdateParentInParents swaps p for pNode at each level up the chain.
                var pNode = p.Append(child);
                elementToTreeNodeMap[parent] = pNode;
                foreach (var grandparent in childToParentLookup[parent].Where(g => g is object))
                    UpdateParentInParents(p, pNode, grandparent, elementToTreeNodeMap, childToParentLookup);
            }
        }

        private static void UpdateParentInParents(TreeNode<T> oldParent,
            TreeNode<T> updatedParent,
            T grandparent,
            IDictionary<T, TreeNode<T>> elementToTreeNodeMap,
            ILookup<T, T> childToParentLookup)
        {
            if (grandparent is null || !elementToTreeNodeMap.ContainsKey(grandparent))
                return;
            var gpNode = elementToTreeNodeMap[grandparent];
            var gpNodeUpdated = AppendOrUpdate(gpNode, oldParent, updatedParent);
            elementToTreeNodeMap[grandparent] = gpNodeUpdated;
            foreach (var g in childToParentLookup[grandparent].Where(g => g is object))
                UpdateParentInParents(gpNode, gpNodeUpdated, g, elementToTreeNodeMap, childToParentLookup);
        }

        /// <summary>
        /// If the parent already holds oldChildNode, that child is swapped for newChildNode;
        /// otherwise newChildNode is appended, which is how an intermediate node first joins its
        /// own parent.
        /// </summary>
        private static TreeNode<T> AppendOrUpdate(TreeNode<T> parentNode,
            TreeNode<T> oldChildNode,
            TreeNode<T> newChildNode)
            => parentNode.Children.Contains(oldChildNode)
                ? parentNode.WithChildren(parentNode.Children
                    .Select(child => child == oldChildNode ? newChildNode : child).ToList())
                : parentNode.Append(newChildNode);
    }
}
