/*
 * Read-only list of key-value pairs with dictionary-style lookups done by linear search. Keys are
 * copied into a list once in the constructor. Each lookup scans the items for an equal key and
 * uses the first match, so duplicate keys are accepted but later ones cannot be reached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public sealed class ReadOnlyDictionary<TKey, TValue> : ReadOnlyCollection<KeyValuePair<TKey,TValue>>
{
  private List<TKey> keys;

  public ReadOnlyDictionary(IList<KeyValuePair<TKey, TValue>> list) : base(list)
  {
    keys = list.Select(t => t.Key).ToList();
  }

  public List<TKey> Keys
  {
    get
    {
      return keys;
    }
  }

  public TValue this[TKey key]
  {
    get
    {
      IEnumerable<KeyValuePair<TKey, TValue>> query = GetQuery(key);

      if (query.Count() == 0)
      {
        throw new System.NullReferenceException("No value found for given key");
      }
      return query.First().Value;
    }
  }

  public bool ContainsKey(TKey key)
  {
    return GetQuery(key).Count() > 0;
  }

  public bool TryGetValue(TKey key, out TValue value)
  {
    bool containsKey = ContainsKey(key);
    value = containsKey ? this[key] : default(TValue);
    return containsKey;
  }

  private IEnumerable<KeyValuePair<TKey, TValue>> GetQuery(TKey key)
  {
    return from t in Items where t.Key.Equals(key) select t;
  }
}
