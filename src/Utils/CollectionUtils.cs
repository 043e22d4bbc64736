/*
 * Generic collection helpers: duplicate-free insert by linear search, splitting a delimited string
 * and passing each converted token to a callback, joining items into a delimited string, and a
 * lenient string-to-ulong parse.
 */
using System.Collections.Generic;
using System.Text;

namespace DM2WebLib.Utils
{
	/// <summary>
	/// class containing collection util methods
	/// </summary>
	public class CollectionUtils
	{
		public delegate bool GenericOperation<T>(T attrValue);
		public delegate T TypeConvertor<T, U>(U uType);

		/// <summary>
		/// Adds item only when no equal element exists; the check scans the whole collection, so
		/// each insert costs time linear in its size.
		/// </summary>
		public static bool Insert<T, U>(ICollection<T> container, T item, U comparer) where U : IEqualityComparer<T>
		{
			bool isItemInserted = false;

			if (!CheckItemInList(container, item, comparer))
			{
				container.Add(item);
				isItemInserted = true;
			}

			return isItemInserted;
		}

		/// <summary>
		/// A null comparer falls back to item.Equals, which throws on a null element.
		/// </summary>
		public static bool CheckItemInList<T, U>(ICollection<T> container, T itemToCheck, U comparer) where U : IEqualityComparer<T>
		{
			bool isItemFound = false;

			foreach (T item in container)
			{
				if (comparer != null)
				{
					if (comparer.Equals(item, itemToCheck))
					{
						isItemFound = true;
						break;
					}
				}
				else
				{
					if (item.Equals(itemToCheck))
					{
						isItemFound = true;
						break;
					}
				}
			}

			return isItemFound;
		}

		public static void ExtractTokens<T>(string tokens, string separator, GenericOperation<T> operation, TypeConvertor<T, string> t)
		{
			if (operation != null && t != null && !string.IsNullOrEmpty(tokens))
			{
				// Each character of separator is a split point and empty tokens are dropped, so
				// "1,,2;3" with ",;" gives 1, 2 and 3.
				string[] tokenArray = tokens.Split(separator.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < tokenArray.Length; i++)
				{
					operation(t(tokenArray[i]));
				}
			}
		}

		/// <summary>
		/// Items that convert to null or "" add no text. A delimiter follows each non-empty item
		/// except the last, and a trailing one is removed when the last item is empty: a, b, ""
		/// with "," gives "a,b". A null collection gives "".
		/// </summary>
		public static string ConvertItemsToDelimiterSeparatedString<T>(ICollection<T> collection, string delimiter, TypeConvertor<string, T> conv)
		{
			var resultStr = new StringBuilder();
			if (collection != null)
			{
				int count = 1;
				foreach (T item in collection)
				{
					string str = conv(item);
					if (!string.IsNullOrEmpty(str))
					{
						resultStr.Append(str);
						if (collection.Count != count)
						{
							resultStr.Append(delimiter);
						}
					}
					else if (collection.Count == count)
					{
						// remove the delimiter from the end
						if (resultStr.Length >= delimiter.Length)
						{
							resultStr.Remove(resultStr.Length - delimiter.Length, delimiter.Length);
						}
					}
					count++;
				}
			}

			return resultStr.ToString();
		}

		/// <summary>
		/// Returns 0 for null, empty, negative or non-numeric text, or for values above
		/// ulong.MaxValue.
		/// </summary>
		public static ulong StringToUlong(string num)
		{
			ulong ulongValue = 0;
			ulong.TryParse(num, out ulongValue);

			return ulongValue;
		}

		/// <summary>
		/// Identity converter for passing strings where a TypeConvertor is required.
		/// </summary>
		public static string StringConvertor(string str)
		{
			return str;
		}
	}
}
