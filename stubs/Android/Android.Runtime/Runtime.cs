// Stand-in for the Android platform: Android.Runtime (Xamarin.Android's binding support types).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    /// <summary>
    /// Binding attributes and collections kept purely managed: JavaList and
    /// JavaDictionary&lt;K,V&gt; hold their items in .NET collections, rather than wrapping
    /// java.util objects through JNI as Xamarin.Android's do.
    /// </summary>
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        /// <summary>
        /// Xamarin.Android's attribute also exposes the signature and connector; this stub drops
        /// both and keeps only Name.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public class JavaList : Java.Lang.Object, IList
    {
        protected readonly List<object> items = new List<object>();
        public JavaList() { }
        public JavaList(IEnumerable items) { foreach (var i in items) this.items.Add(i); }
        public int Count => items.Count;
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public bool IsSynchronized => false;
        public object SyncRoot => items;
        object IList.this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class JavaList<T> : JavaList, IList<T>
    {
        public JavaList() { }
        public JavaList(IEnumerable<T> items) { foreach (var i in items) this.items.Add(i); }
        public T this[int index] { get => (T)items[index]; set => items[index] = value; }
        public void Add(T item) => items.Add(item);
        public bool Contains(T item) => items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) { for (int i = 0; i < items.Count; i++) array[arrayIndex + i] = (T)items[i]; }
        public int IndexOf(T item) => items.IndexOf(item);
        public void Insert(int index, T item) => items.Insert(index, item);
        public bool Remove(T item) => items.Remove(item);
        public new IEnumerator<T> GetEnumerator() { foreach (var i in items) yield return (T)i; }
    }

    /// <summary>
    /// Xamarin.Android's non-generic JavaDictionary implements IDictionary; this one has no
    /// members.
    /// </summary>
    public class JavaDictionary : Java.Lang.Object
    {
    }

    public class JavaDictionary<K, V> : JavaDictionary, IDictionary<K, V>
    {
        readonly Dictionary<K, V> map = new Dictionary<K, V>();
        public V this[K key] { get => map[key]; set => map[key] = value; }
        public ICollection<K> Keys => map.Keys;
        public ICollection<V> Values => map.Values;
        public int Count => map.Count;
        public bool IsReadOnly => false;
        public void Add(K key, V value) => map.Add(key, value);
        public void Add(KeyValuePair<K, V> item) => map.Add(item.Key, item.Value);
        public void Clear() => map.Clear();
        public bool Contains(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)map).Contains(item);
        public bool ContainsKey(K key) => map.ContainsKey(key);
        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex) => ((ICollection<KeyValuePair<K, V>>)map).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator() => map.GetEnumerator();
        public bool Remove(K key) => map.Remove(key);
        public bool Remove(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)map).Remove(item);
        public bool TryGetValue(K key, out V value) => map.TryGetValue(key, out value);
        IEnumerator IEnumerable.GetEnumerator() => map.GetEnumerator();
    }
}
