/*
 * Maps each distinct string to a long id and returns the same id on repeat calls. New ids come
 * from a static counter shared by all instances, so a new mapper does not restart at zero.
 */
using System.Collections.Concurrent;

namespace WELVIZO.Droid.Common.Expandable
{
    internal class StringIdToUniqueLongIdMapper
    {
        private readonly ConcurrentDictionary<string, long> _idMapDictionary = new ConcurrentDictionary<string, long>();
        private static long counter;

        public long GetId(string forString)
        {
            // Null is mapped to the empty string, so both share one id.
            forString = forString ?? string.Empty;

            if (_idMapDictionary.ContainsKey(forString))
            {
                return _idMapDictionary[forString];
            }

            // For example, on a fresh counter "a" gets 0, "b" gets 1, and "a" again returns 0 from
            // the dictionary.
            long id = counter;
            _idMapDictionary.AddOrUpdate(forString, counter, (key, oldValue) => counter);

            counter++;
            return id;
        }
    }
}
