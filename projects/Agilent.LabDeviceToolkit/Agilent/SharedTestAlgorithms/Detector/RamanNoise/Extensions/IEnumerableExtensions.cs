/*
 * Splits a sequence into consecutive chunks of the given size by grouping on index / size. For
 * example, seven items with size 3 give chunks of 3, 3 and 1, and allowFullListsOnly drops the
 * final chunk of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise.Extensions
{
    internal static class IEnumerableExtensions
    {
        public static IEnumerable<IEnumerable<T>> SplitListInEquidistantLists<T>(this IEnumerable<T> source, int size, bool allowFullListsOnly = false)
        {
            if (source == null)
                throw new System.ArgumentNullException("source", @"To split input into same sized chunks, input cannot be null.");

            // A size of zero throws DivideByZeroException when the source is not empty, and an
            // empty source gives no chunks.
            var result = source
                  .Select((value, index) => new { Index = index, Value = value })
                  .GroupBy(x => x.Index / size)
                  .Select(group => group.Select(x => x.Value).ToList())
                  .ToList();

            if (allowFullListsOnly)
                result = result.Where(l => l.Count == size).ToList();

            return result;
        }
    }
}
