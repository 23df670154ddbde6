/*
 * Joins a sequence's items into one string, with the delimiter only between items; a null argument
 * throws, and an empty sequence yields an empty string.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MJM
{
	public static class PrjStringUtil {
		public static string ConcatWithDelimiter<T>( this IEnumerable<T> objs, string delimiter ) {
			if(objs == null || delimiter == null){
                throw new ArgumentNullException();
            }
			
            if(objs.Count() == 0){
                return string.Empty;
            }

            var builder = new StringBuilder();
			
			int count = 0;
			foreach( T obj in objs ) {
				// For ["a","b","c"] and ",", counts 0 and 1 add a delimiter and count 2 does not,
				// which gives "a,b,c".
				if ( count < objs.Count() - 1 )	{
					builder.Append( obj );
                	builder.Append( delimiter );
				}
				else {
					builder.Append( obj );
				}
				count++;
           	}
			
			return builder.ToString();
		}
	}
}
