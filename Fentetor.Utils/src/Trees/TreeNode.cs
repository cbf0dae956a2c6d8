/*
 * A tree whose nodes each hold an item and a read-only collection of child nodes. Methods that
 * change structure or item return new nodes and reuse existing child collections or subtrees; none
 * of them alters an existing node. Traversals (Nodes, Leaves, Paths, Search, Fold) walk children
 * in collection order, visiting the parent before its children. Select and RebuildBottomUp build a
 * new tree of the same shape. The static TreeNode class offers factory shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Fentetor.Utils.Extensions;
using Fentetor.Utils.Foldables;

namespace Fentetor.Utils.Trees
{
    public sealed class TreeNode<T>
        : IFoldable<T>
    {
        public readonly T Item;
        public readonly IReadOnlyCollection<TreeNode<T>> Children;

        public TreeNode(T item)
        {
            Item = item;
            Children = new List<TreeNode<T>>();
        }

        /// <summary>
        /// The given collection is stored as is, not copied, so the node shares it with the caller.
        /// </summary>
        public TreeNode(T item, IReadOnlyCollection<TreeNode<T>> children)
        {
            if (children == null)
            {
                throw new ArgumentNullException("children");
            }

            Item = item;
            Children = children;
        }

        /// <summary>
        /// The new node shares this node's Children collection.
        /// </summary>
        public TreeNode<T> WithItem(T newItem)
        {
            return new TreeNode<T>(newItem, Children);
        }

        public TreeNode<T> WithChildren(IReadOnlyCollection<TreeNode<T>> newChildren)
        {
            if (newChildren == null)
            {
                throw new ArgumentNullException("newChildren");
            }

            return new TreeNode<T>(Item, newChildren);
        }

        public TreeNode<T> Append(TreeNode<T> child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            return Append(new[] { child });
        }

        public TreeNode<T> Append(IEnumerable<TreeNode<T>> childrenArgs)
        {
            if (childrenArgs == null)
            {
                throw new ArgumentNullException("childrenArgs");
            }

            // Copies into a new list so the original node keeps its children unchanged.
            var newChildren = Children.Concat(childrenArgs).ToList();
            return WithChildren(newChildren);
        }

        public TreeNode<T> Remove(TreeNode<T> child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            return Remove(new[] { child });
        }

        public TreeNode<T> Remove(IEnumerable<TreeNode<T>> childrenArgs)
        {
            if (childrenArgs == null)
            {
                throw new ArgumentNullException("childrenArgs");
            }

            // Except compares by reference, since TreeNode does not override Equals, and it also
            // drops duplicate children from the result.
            var newChildren = Children.Except(childrenArgs).ToList();
            return WithChildren(newChildren);
        }

        public IEnumerable<TreeNode<T>> Leaves()
        {
            // A node without children is its own single leaf; otherwise leaves are gathered lazily
            // from every child, left to right.
            return Children.Any()
                ? Children.SelectMany(c => c.Leaves(), (c, leaf) => leaf)
                : new[] { this };
        }

        public IEnumerable<TreeNode<T>> Nodes()
        {
            // Pre-order: this node comes first, then each child's subtree in turn.
            return Children.Any()
                ? new[] { this }.Concat(Children.SelectMany(c => c.Nodes(), (c, node) => node))
                : new[] { this };
        }

        public IEnumerable<IEnumerable<TreeNode<T>>> Paths()
        {
            return Paths(Enumerable.Empty<TreeNode<T>>());
        }

        public TreeNode<TResult> Select<TResult>(Func<T, TResult> fn)
        {
            Check.NotNull(fn, "fn");

            return new TreeNode<TResult>(
                fn(Item),
                Children.Select(i => i.Select(fn)).ToList()
            );
        }


        /// <summary>
        /// Applies a given function to this sub tree.
        /// </summary>
        public TreeNode<TResult> Substitute<TResult>(Func<TreeNode<T>, TreeNode<TResult>> fn)
        {
            Check.NotNull(fn, "fn");
            return fn(this);
        }


        /// <summary>
        /// Invokes <paramref name="selector"/> on every node's Item in bottom-up direction, and constructs
        /// a new tree containing the selector's results.
        /// </summary>
        public TreeNode<TResult> RebuildBottomUp<TResult>(Func<T, IReadOnlyCollection<TResult>, TResult> selector)
        {
            Check.NotNull(selector, "selector");
            var children = Children
                .Select(tn => tn.RebuildBottomUp(selector))
                .ToListReadOnly();
            var newItems = children
                .Select(tn => tn.Item)
                .ToListReadOnly();
            // Children are rebuilt before the parent, so the selector sees the already transformed
            // child items. For example, with selector (x, kids) => x + kids.Sum() on root 1 with
            // leaves 2 and 3, the leaves stay 2 and 3 and the root becomes 6.
            var newItem = selector(Item, newItems);
            return TreeNode.Node(newItem, children);
        }

        /// <summary>
        /// Visits every node in this tree, depth-first, and calls fn on them.
        /// </summary>
        public TFolded Fold<TFolded>(TFolded seed, Func<T, TFolded, TFolded> fn)
        {
            Check.NotNull(fn, "fn");
            // The node's own item is folded into the seed first, and the result is threaded
            // through each child's subtree in order, giving pre-order accumulation.
            return Children.Aggregate(
                fn(Item, seed),
                (acc, i) => i.Fold(acc, fn)
            );
        }

        private IEnumerable<IEnumerable<TreeNode<T>>> Paths(IEnumerable<TreeNode<T>> pathToHere)
        {
            // Each call builds its own copied list, so sibling paths never share a mutable prefix.
            // A tree with root A and leaves B and C yields [A, B] and [A, C].
            var pathToHereIncludingMe = pathToHere.Concat(new[] { this }).ToList();
            if (!Children.Any())
            {
                return new[] { pathToHereIncludingMe }; // end here, we're a leaf
            }
            return
                Children.SelectMany(child => child.Paths(pathToHereIncludingMe), (child, path) => path)
                        .ToList();
        }

        public IEnumerable<TreeNode<T>> Search(Func<TreeNode<T>, bool> matcher)
        {
            // Because this is an iterator, the null check and all matching run only when the
            // result is enumerated.
            Check.NotNull(matcher, "matcher");
            if (matcher(this))
            {
                yield return this;
            }
            foreach (var c in Children)
            {
                foreach (var resultNode in c.Search(matcher))
                {
                    yield return resultNode;
                }
            }
        }

        public override string ToString()
        {
            return String.Format("TreeNode({0}, {1} children)", Item, Children.Count);
        }
    }

    #region Ctors
    public static class TreeNode
    {
        /// <summary>
        /// Creates a node with an empty list of children.
        /// </summary>
        public static TreeNode<T> Leaf<T>(T item)
        {
            return new TreeNode<T>(item);
        }

        public static TreeNode<T> Node<T>(T item, IReadOnlyCollection<TreeNode<T>> children)
        {
            if (children == null)
            {
                throw new ArgumentNullException("children");
            }

            return new TreeNode<T>(item, children);
        }
    }
    #endregion
}
