/*
 * An observable collection tagged with a read-only key and filled once at construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GartaDor.AppMessages.Service.APIObjects
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adding through the inner Items list raises no change notifications; a null sequence
            // throws here.
            foreach (var item in items)
                this.Items.Add(item);
        }
        public K Key { get; private set; }
    }
}
