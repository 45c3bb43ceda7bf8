/*
 * Copies a sequence into a new ObservableRangeCollection, adding the items one at a time in source
 * order.
 */
using MvvmHelpers;
using System.Collections.Generic;

namespace WelriRia.Clients.Core.Extensions
{
    public static class ObservableExtension
    {
        public static ObservableRangeCollection<T> ToObservableRangeCollection<T>(this IEnumerable<T> source)
        {
            var obsColl = new ObservableRangeCollection<T>();
            foreach(var entry in source)
            {
                obsColl.Add(entry);
            }
            return obsColl;
        }
    }
}
