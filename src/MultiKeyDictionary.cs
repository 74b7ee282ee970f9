/*
 * Two-level dictionary that maps an outer key to an inner dictionary, read as d[a][b].
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	public new Dictionary<T2, T3> this[T1 key]
	{
		get
		{
			// Reading a missing key adds an empty inner dictionary, so the getter never returns
			// null.
			if (!ContainsKey(key))
			{
				Add(key, new Dictionary<T2, T3>());
			}

			Dictionary<T2, T3> result;
			TryGetValue(key, out result);

			return result;
		}
	}

	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> v;
		TryGetValue(key1, out v);
		if (v == null) return false;
		return v.ContainsKey(key2);
	}
}
