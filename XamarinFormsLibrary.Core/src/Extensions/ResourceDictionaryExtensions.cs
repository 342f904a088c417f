/*
 * Merging of resource dictionaries by key. A dictionary's keys include those of its merged
 * dictionaries; the values are copied, so later changes to the source do not flow on.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Extensions
{
    public static class ResourceDictionaryExtensions
    {
        /// <summary>
        /// Own keys and those of the merged dictionaries; an own key wins over a merged one.
        /// </summary>
        static IEnumerable<KeyValuePair<string, object>> AllPairs(ResourceDictionary source)
        {
            foreach (var merged in source.MergedDictionaries)
                foreach (var pair in AllPairs(merged))
                    yield return pair;
            foreach (var pair in source)
                yield return pair;
        }

        /// <summary>
        /// Copies every resource of source, replacing those of the same key; a null source does nothing.
        /// </summary>
        public static void MergeAll(this ResourceDictionary target, ResourceDictionary source)
        {
            if (target == null || source == null)
                return;
            foreach (var pair in AllPairs(source))
                target[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Copies the resources of source whose key the target does not have yet.
        /// </summary>
        public static void MergeIfNotExist(this ResourceDictionary target, ResourceDictionary source)
        {
            if (target == null || source == null)
                return;
            foreach (var pair in AllPairs(source))
                if (!target.TryGetValue(pair.Key, out _))
                    target.Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// Replaces the resources of the target that source also has; with addNew, source's other
        /// keys are added too.
        /// </summary>
        public static void ReplaceResources(this ResourceDictionary target, ResourceDictionary source, bool addNew = false)
        {
            if (target == null || source == null)
                return;
            foreach (var pair in AllPairs(source))
                if (addNew || target.TryGetValue(pair.Key, out _))
                    target[pair.Key] = pair.Value;
        }

        /// <summary>
        /// A new dictionary holding all the resources, the merged ones included.
        /// </summary>
        public static ResourceDictionary GetAllResources(this ResourceDictionary source)
        {
            var copy = new ResourceDictionary();
            copy.MergeAll(source);
            return copy;
        }

        public static void AddIfNotExist<T>(this ResourceDictionary target, string key) where T : new()
        {
            if (!target.TryGetValue(key, out _))
                target.Add(key, new T());
        }

        /// <summary>
        /// The resource of that key as T, or default when it is missing or of another type.
        /// </summary>
        public static T SafeValue<T>(this ResourceDictionary source, string key)
            => source != null && source.TryGetValue(key, out var value) ? value.Convert<T>() : default(T);
    }
}
