// Stand-in for UniLinq, Unity's own copy of System.Linq (namespace UniLinq): the query operators
// the client calls, each handed on to System.Linq.Enumerable, and UniLinq's IOrderedEnumerable<T>,
// which OrderBy returns and ThenBy extends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniLinq
{
	/// A sequence sorted by OrderBy/ThenBy that a further ThenBy can sort within.
	public interface IOrderedEnumerable<TElement> : System.Linq.IOrderedEnumerable<TElement>
	{
	}

	/// Carries System.Linq's ordered sequence under UniLinq's interface.
	sealed class OrderedSequence<TElement> : IOrderedEnumerable<TElement>
	{
		readonly System.Linq.IOrderedEnumerable<TElement> inner;

		internal OrderedSequence(System.Linq.IOrderedEnumerable<TElement> inner) { this.inner = inner; }

		public System.Linq.IOrderedEnumerable<TElement> CreateOrderedEnumerable<TKey>(Func<TElement, TKey> keySelector, IComparer<TKey> comparer, bool descending) {
			return new OrderedSequence<TElement>(inner.CreateOrderedEnumerable(keySelector, comparer, descending));
		}
		public IEnumerator<TElement> GetEnumerator() { return inner.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return inner.GetEnumerator(); }
	}

	/// <summary>
	/// This stub has only a few of UniLinq's operators and overloads. UniLinq, like System.Linq,
	/// also has operators such as GroupBy, ToDictionary and Aggregate, Any without a predicate, and
	/// Sum, Min and Max over other number types; none of these is here, so code that calls them
	/// fails to compile against this stub.
	/// </summary>
	public static class Enumerable
	{
		static IOrderedEnumerable<T> Ordered<T>(System.Linq.IOrderedEnumerable<T> sorted) {
			return sorted as IOrderedEnumerable<T> ?? new OrderedSequence<T>(sorted);
		}

		public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.Where(source, predicate); }
		public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return System.Linq.Enumerable.Select(source, selector); }
		public static IEnumerable<TResult> SelectMany<T, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TResult>> selector) { return System.Linq.Enumerable.SelectMany(source, selector); }
		public static IEnumerable<TResult> SelectMany<T, TCollection, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TCollection>> collectionSelector, Func<T, TCollection, TResult> resultSelector) { return System.Linq.Enumerable.SelectMany(source, collectionSelector, resultSelector); }

		public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Ordered(System.Linq.Enumerable.OrderBy(source, keySelector)); }
		public static IOrderedEnumerable<T> OrderByDescending<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) { return Ordered(System.Linq.Enumerable.OrderByDescending(source, keySelector)); }
		public static IOrderedEnumerable<T> ThenBy<T, TKey>(this IOrderedEnumerable<T> source, Func<T, TKey> keySelector) { return Ordered(System.Linq.Enumerable.ThenBy(source, keySelector)); }
		public static IOrderedEnumerable<T> ThenByDescending<T, TKey>(this IOrderedEnumerable<T> source, Func<T, TKey> keySelector) { return Ordered(System.Linq.Enumerable.ThenByDescending(source, keySelector)); }
		public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Reverse(source); }
		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Distinct(source); }
		public static IEnumerable<T> Take<T>(this IEnumerable<T> source, int count) { return System.Linq.Enumerable.Take(source, count); }
		public static IEnumerable<T> Skip<T>(this IEnumerable<T> source, int count) { return System.Linq.Enumerable.Skip(source, count); }

		public static List<T> ToList<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.ToList(source); }
		public static T[] ToArray<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.ToArray(source); }

		public static T First<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.First(source); }
		public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.First(source, predicate); }
		public static T FirstOrDefault<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.FirstOrDefault(source); }
		public static T FirstOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.FirstOrDefault(source, predicate); }
		public static T Last<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Last(source); }
		public static T LastOrDefault<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.LastOrDefault(source); }

		public static int Count<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Count(source); }
		public static int Count<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.Count(source, predicate); }
		public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.Any(source, predicate); }
		public static bool All<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return System.Linq.Enumerable.All(source, predicate); }

		public static T Max<T>(this IEnumerable<T> source) { return System.Linq.Enumerable.Max<T>(source); }
		public static TResult Max<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return System.Linq.Enumerable.Max<T, TResult>(source, selector); }
		public static TResult Min<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) { return System.Linq.Enumerable.Min<T, TResult>(source, selector); }
		public static int Sum(this IEnumerable<int> source) { return System.Linq.Enumerable.Sum(source); }
		public static int Sum<T>(this IEnumerable<T> source, Func<T, int> selector) { return System.Linq.Enumerable.Sum(source, selector); }
	}
}
