using System;
using System.Collections.Generic;
using System.Linq;
using Fentetor.Utils.Containers;
using Fentetor.Utils.Extensions;

namespace Fentetor.Utils.Trees
{
  /// <summary>
  /// Collects nodes by key and parent-child links, then assembles them into separate trees
  /// bottom-up.
  /// </summary>
  public sealed class TreeBuilder<T, TKey> where TKey : IEquatable<TKey>
  {
    private readonly Func<T, TKey> _keySelector;
    private readonly HashSet<TKey> _rootNodeKeys;
    private readonly Dictionary<TKey, T> _nodes;
    private readonly Dictionary<TKey, HashSet<TKey>> _parentToChildrenLinks;

    public TreeBuilder(Func<T, TKey> keySelector)
    {
      Check.NotNull(keySelector, nameof(keySelector));
      _keySelector = keySelector;
      _rootNodeKeys = new HashSet<TKey>();
      _nodes = new Dictionary<TKey, T>();
      _parentToChildrenLinks = new Dictionary<TKey, HashSet<TKey>>();
    }

    public void AddRootNode(T child)
    {
      Check.NotNull(child, nameof(child));
      // Nodes are identified by key; a later node with an existing key keeps the first stored
      // instance.
      var key = _keySelector(child);
      EnsureNodeAdded(child, key);
      // A root also linked as a parent is finished by the main loop; one with no children becomes
      // a lone leaf.
      _rootNodeKeys.Add(key);
    }

    public void AddChildNode(T parent, T child)
    {
      Check.NotNull(parent, nameof(parent));
      Check.NotNull(child, nameof(child));
      var key = _keySelector(child);
      var parentKey = _keySelector(parent);
      // The parent's child set is created on first use; the HashSet ignores a repeated link.
      _parentToChildrenLinks
        .GetMaybe(parentKey)
        .Match(children => children, () =>
          {
            var newChildren = new HashSet<TKey>();
            _parentToChildrenLinks.Add(parentKey, newChildren);
            return newChildren;
          })
        .Add(key);

      EnsureNodeAdded(parent, parentKey);
      EnsureNodeAdded(child, key);
    }

    /// <summary>
    /// Tree-izing algorithm is ineffective since it works with O(N^2) complexity but it doesn't matter
    /// as of now, because trees are small.
    /// </summary>
    /// <returns>A list of unconnected trees.</returns>
    public IReadOnlyCollection<TreeNode<T>> Build()
    {
      // Build works on copies, so it does not change the builder and can be called again.
      var nodes = new Dictionary<TKey, T>(_nodes);
      var parentToChildrenLinks = CopyParentToChildrenLinks();
      // Keys that never appear as a child; a finished subtree is only placed in the output when it
      // reaches one of these.
      var rootKeys = nodes
        .Select(n => n.Key)
        .Except(parentToChildrenLinks.SelectMany(kvp => kvp.Value.Select(key => key)))
        .ToSet();

      var finishedNodes = new List<TreeNode<T>>();
      var pendingNodes = new Dictionary<TKey, TreeNode<T>>();

      // Registered roots that have no children are emitted right away as single leaves and kept
      // out of the loop.
      var standaloneRootKeys = _rootNodeKeys.Where(rnk => !parentToChildrenLinks.ContainsKey(rnk)).ToSet();
      foreach (var rk in standaloneRootKeys)
      {
        finishedNodes.Add(TreeNode.Leaf(nodes[rk]));
      }

      // The promotion algorithm is quite simple:
      // 1. Go through all leaf nodes. For simplicity of the algorithm, I'll call them bottom nodes.
      // 2. Find bottom nodes in the parent to children links dict.
      // 3. Move all found bottom nodes to a separate dict (pendingNodes).
      //
      // 3.1. If the parent node is a root node then the tree is complete, move to a finishedNodes list.
      // 3.2. Otherwise, update the parent node and keep it for the next iteration.
      // 4. After all bottom nodes have been processed update the parent to children links dict by removing
      // bottom nodes and their parents, because upon the next iteration they're no longer bottom nodes.
      // 5. In step 4 we also remove all of the pending node child-parent links,
      // to account for the fact that the pending node still points to the bottom node that's moved into pendingNodes dict,
      // which will result in an infinite loop because the bottom node stays in the parentToChildrenLinks, thus re-evaluating
      // the below while-loop to true and continuing onward.
      //
      // If there are items in the parentToChildrenLinks dict we repeat the algorithm.
      while (parentToChildrenLinks.Any())
      {
        var bottomUpdates = new Dictionary<TKey, TreeNode<T>>();
        // A bottom node is one whose remaining child set is empty or absent, so its children are
        // already built and pending.
        var bottomKeys = GetBottomNodes(nodes, parentToChildrenLinks, standaloneRootKeys);
        foreach (var bottomNode in bottomKeys)
        {
          nodes.Remove(bottomNode.Key);
          // Reads the builder's original links, not the shrinking copy, so it gets the node's full
          // child list.
          _parentToChildrenLinks
            .GetMaybe(bottomNode.Key)
            .Match(
              childKeys =>
              {
                var children = childKeys
                  .Select(ck => pendingNodes.GetMaybe(ck))
                  .CollectValues()
                  .ToList();

                var updatedBottomNode = TreeNode.Node(bottomNode.Value.Item, children);
                bottomUpdates[bottomNode.Key] = updatedBottomNode;
                // Dropping this entry is what lets the while loop end once every parent has been
                // built.
                parentToChildrenLinks.Remove(bottomNode.Key);

                foreach (var ck in childKeys)
                {
                  // Children now live inside their parent, so they leave pendingNodes to avoid
                  // being attached twice.
                  pendingNodes.Remove(ck);
                }
                StoreBottomNode(bottomNode.Key, updatedBottomNode, rootKeys, finishedNodes, pendingNodes);
              },
              () => StoreBottomNode(bottomNode.Key, bottomNode.Value, rootKeys, finishedNodes, pendingNodes));
        }

        foreach (var bottomUpdate in bottomUpdates)
        {
          // Puts the rebuilt nodes into the iteration's map; only its keys are used next.
          bottomKeys[bottomUpdate.Key] = bottomUpdate.Value;
        }

        var bottomKeysSet = bottomKeys.Select(l => l.Key).ToSet();
        // Removing this round's keys from every child set turns their parents into bottom nodes
        // next round.
        foreach (var kvp in parentToChildrenLinks)
        {
          kvp.Value.RemoveWhere(key => bottomKeysSet.Contains(key));
        }
      }

      return finishedNodes;
    }

    private void EnsureNodeAdded(T node, TKey nodeKey)
    {
      if (_nodes.ContainsKey(nodeKey))
      {
        return;
      }
      _nodes.Add(nodeKey, node);
    }

    private Dictionary<TKey, HashSet<TKey>> CopyParentToChildrenLinks()
    {
      return _parentToChildrenLinks
        .Select(kvp => new KeyValuePair<TKey, HashSet<TKey>>(kvp.Key, kvp.Value.ToSet()))
        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
    }

    /// <summary>
    /// Top nodes go to the output; others wait in pendingNodes for their parent. A duplicate key
    /// there throws.
    /// </summary>
    private static void StoreBottomNode(TKey bottomKey, TreeNode<T> bottomNode, HashSet<TKey> rootKeys, List<TreeNode<T>> finishedNodes, Dictionary<TKey, TreeNode<T>> pendingNodes)
    {
      if (IsRootNode(bottomKey, rootKeys))
      {
        finishedNodes.Add(bottomNode);
        return;
      }

      pendingNodes.Add(bottomKey, bottomNode);
    }

    private static bool IsRootNode(TKey key, HashSet<TKey> rootKeys)
    {
      return rootKeys.Contains(key);
    }

    private static Dictionary<TKey, TreeNode<T>> GetBottomNodes(Dictionary<TKey, T> nodes,
                                                                IReadOnlyDictionary<TKey, HashSet<TKey>> parentToChildrenLinks,
                                                                HashSet<TKey> standaloneRootKeys)
    {
      return nodes
        .Where(kvp =>
          {
            // Standalone roots were already output, so they are never treated as bottom nodes.
            if (!standaloneRootKeys.Contains(kvp.Key))
            {
              var maybeChildren = parentToChildrenLinks.GetMaybe(kvp.Key);
              return maybeChildren.Select(p => !p.Any()).GetOrDefault(true);
            }

            return false;
          })
        .ToDictionary(kvp => kvp.Key, kvp => TreeNode.Leaf(kvp.Value));
    }
  }
}
