/*
 * List helpers for picking a random element and for copying an int list without its zeros.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.Extensions {
	public static class ListExtensions {
		public static T Random<T>( this List<T> self ) {
			// The upper bound is exclusive, and an empty list gives index 0, which throws.
			return self [ UnityEngine.Random.Range( 0, self.Count) ];
		}		

    	public static List<int> Compact(this List<int> self) {

    		var newList = new List<int> ();

    		self.ForEach ( a => {
    			if (a != 0) {
    				newList.Add (a);
    			}
    		});

    		return newList;
    	}
    }
}
