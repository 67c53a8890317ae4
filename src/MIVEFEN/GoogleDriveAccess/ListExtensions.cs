/*
 * Extension methods on List<T> that remove an item by index or at random, and that format a list
 * as text.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using System.Linq;

namespace MIVEFEN.GoogleDriveAccess
{
    public static class ListExtensions
	{
	    public static T Pop<T>(this List<T> list, int index)
	    {
	        // An index at or past the end returns default(T) and leaves the list unchanged; a
	        // negative index is not caught and makes the indexer throw.
	        if (list.Count <= index)
	        {
	            return default(T);
	        }
			
	        T popped = list[index];
	        list.RemoveAt(index);
	        return popped;
	    }

	    public static T PopRandom<T>(this List<T> list)
	    {
	        if (list.Count == 0)
	        {
	            return default(T);
	        }
			
	        // Random.Range with int arguments excludes the maximum, so the index lies between 0
	        // and Count - 1.
	        return list.Pop(UnityEngine.Random.Range(0, list.Count));
	    }

		public static string ToPrintableString<T> (this List<T> list)
		{
			if (list.Count > 0)
			{
				StringBuilder returnStr = new StringBuilder();
				// Example: a list of 1, 2, 3 gives "[1, 2, 3]", and an empty list gives "[]".
				returnStr.Append('[').Append(list[0]);
				
				for (int i = 1; i < list.Count; i++)
				{
					returnStr.Append(',').Append(' ').Append(list[i]);
				}
				returnStr.Append(']');
			
				return returnStr.ToString();
			}
			
			return "[]";
		}

		public static string ToPrintableString <T, TOut> (this List<T> list, Func<T, TOut> func)
		{
			if (list.Count > 0)
			{
				StringBuilder returnStr = new StringBuilder();
				// Same format as the overload above, but each item is passed through func first.
				returnStr.Append('[').Append(func(list[0]));
				
				for (int i = 1; i < list.Count; i++)
				{
					returnStr.Append(',').Append(' ').Append(func(list[i]));
				}
				returnStr.Append(']');
			
				return returnStr.ToString();
			}
			
			return "[]";
		}
	}
}
