using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyribex.Extensions
{
    public static class ObservableExtension
    {
        /// <summary>
        /// Copies the sequence into a new collection; a null sequence gives null.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return source == null ? null : new ObservableCollection<T>(source);
        }
    }
}
