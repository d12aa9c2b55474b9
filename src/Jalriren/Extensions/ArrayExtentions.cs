/*
 * Linear searches over any sequence of reference types, returning the first match or its
 * zero-based index, or null or -1 when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.Extensions {
	public static class ArrayExtentions {
		public static int IndexOf<T>(this IEnumerable<T> source, T target) where T : class {
			var i = 0;

			foreach (var item in source) {
				// With T constrained to class, == compares references, so equal but distinct
				// objects don't match.
				if (target == item) {
					return i;
				}
				i++;
			}

			return -1;
		}

		public static T Find<T>(this IEnumerable<T> source, Func<T, bool> compare) where T : class {

			foreach (var item in source) {
				if (compare(item)) {
					return item;
				}
			}

			return null;
		}

		public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> compare) where T : class {
			var i = 0;

			foreach (var item in source) {
				if (compare(item)) {
					return i;
				}
				i++;
			}

			return -1;
		}
	}
}
