/*
 * Sorts an ObservableCollection in place by key, moving each item to its sorted position so
 * observers get move notifications instead of a new collection.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    static class ObservableCollectionExtensions
    {
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection ,
                                                   System.Func<TSource , TKey> keySelector)
                {
                    // The sorted copy is taken first because the loop reorders the original.
                    System.Collections.Generic.List<TSource> sortedCollection = collection.OrderBy(keySelector).ToList();
                

                    for (int i = 0; i < sortedCollection.Count(); i++)
                    {
                        // Positions below i already hold their sorted items.
                        collection.Move(collection.IndexOf(sortedCollection[i]), i);
                    }
                }
        
    }
}
