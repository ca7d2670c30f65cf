/*
 * Picks random elements from lists and sequences with Unity's random generator, and can also
 * remove the picked element from a list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public static class ArraysExtensions
{
	public static T PeekRandomItem<T>(this List<T> list)
	{
		if (list.IsNullOrEmpty<T>())
		{
			return default(T);
		}
		
		// The int overload of Random.Range leaves out its upper bound, so the index stays in
		// 0..Count-1.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	
	public static T PopRandomItem<T>(this List<T> list)
	{
		var item = list.PeekRandomItem();
		list.Remove(item);
		return item;
	}
	
	public static bool IsNullOrEmpty<T>(this List<T> list)
	{
		return list == null || list.Count == 0;
	}
	
	public static T PeekRandomItem<T>(this IEnumerable<T> collection)
	{
		return collection.ElementAtOrDefault(UnityEngine.Random.Range(0, collection.Count()));
	}
}
