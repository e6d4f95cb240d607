// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The base of the model's collections.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>Items by 1-based index (or by name, where the collection has names), enumerated over a copy.</summary>
    public class ModelCollection<T> : IEnumerable where T : class
    {
        internal readonly List<T> List;
        private readonly Func<T, string, bool> _named;

        internal ModelCollection(List<T> list, Func<T, string, bool> named = null)
        {
            List = list;
            _named = named;
        }

        public int Count => List.Count;

        public T this[object Index]
        {
            get
            {
                if (Index is string name && _named != null) return List.Find(x => _named(x, name)) ?? throw new ArgumentException("Nothing named " + name);
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > List.Count) throw new ArgumentOutOfRangeException(nameof(Index));
                return List[i - 1];
            }
        }

        public IEnumerator GetEnumerator() => new List<T>(List).GetEnumerator();
    }
}
