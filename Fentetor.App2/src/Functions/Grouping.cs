/*
 * An ObservableCollection that carries a read-only Key next to its items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Fentetor.App2.Functions
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adding through the inner Items list raises no change notifications during
            // construction.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
