/*
 * Helpers around Prj.Tuple: Make builds tuples with the item types inferred from the arguments,
 * Zip pairs up two sequences lazily, and Unzip splits a sequence of tuples into one list per
 * position in a single eager pass.
 */
using System;
using System.Collections.Generic;

namespace Prj
{
    /// <summary>
    /// タプルユーティリティクラス
    /// </summary>
    public static class TupleUtil
    {
        /// <summary>
        /// Type inference lets callers write TupleUtil.Make(1, "a") instead of spelling out
        /// Tuple&lt;int, string&gt;.
        /// </summary>
        public static Tuple<T1, T2> Make<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2>(item1, item2);
        }

        public static Tuple<T1, T2, T3> Make<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return new Tuple<T1, T2, T3>(item1, item2, item3);
        }

        public static Tuple<T1, T2, T3, T4> Make<T1, T2, T3, T4>(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            return new Tuple<T1, T2, T3, T4>(item1, item2, item3, item4);
        }

        public static Tuple<T1, T2, T3, T4, T5> Make<T1, T2, T3, T4, T5>(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
        {
            return new Tuple<T1, T2, T3, T4, T5>(item1, item2, item3, item4, item5);
        }


        /// <summary>
        /// This is an iterator, so nothing runs, not even the null check, until enumeration starts.
        /// Pairing stops at the shorter sequence: [1,2,3] with ["a","b"] yields (1,"a") and
        /// (2,"b").
        /// </summary>
        public static IEnumerable<Tuple<T1, T2>> Zip<T1, T2>(IEnumerable<T1> items1, IEnumerable<T2> items2)
        {
            if (items1 == null || items2 == null) throw new ArgumentNullException();

            using(var e1 = items1.GetEnumerator())
            using(var e2 = items2.GetEnumerator())
            {
                // && short-circuits, so once items1 is exhausted items2 is not advanced again;
                // both enumerators are disposed when the loop ends or when the caller stops early.
                while(e1.MoveNext() && e2.MoveNext())
                {
                    yield return Make( e1.Current, e2.Current );
                }

            }
        }

        /// <summary>
        /// Fills both lists in one pass, so the source is enumerated once: [(1,"a"),(2,"b")] gives
        /// [1,2] and ["a","b"]. An empty source gives two empty lists, and a null source throws
        /// NullReferenceException.
        /// </summary>
        public static Tuple<IEnumerable<T1>,IEnumerable<T2>> Unzip<T1,T2>( IEnumerable<Tuple<T1,T2>> tuples )
        {
            // デフォルトの方法が見つからないので簡略だが即席で作る
            var list1 = new List<T1>();
            var list2 = new List<T2>();

            foreach( var tuple in tuples )
            {
                list1.Add( tuple.Item1 );
                list2.Add( tuple.Item2 );
            }

            // The results are List instances exposed as IEnumerable.
            return Make( list1 as IEnumerable<T1>,list2 as IEnumerable<T2> );
        }

        /// <summary>
        /// Works like the two-item Unzip, with one list per position.
        /// </summary>
        public static Tuple<IEnumerable<T1>,IEnumerable<T2>,IEnumerable<T3>> Unzip<T1,T2,T3>( IEnumerable<Tuple<T1,T2,T3>> tuples )
        {
            // デフォルトの方法が見つからないので簡略だが即席で作る
            var list1 = new List<T1>();
            var list2 = new List<T2>();
            var list3 = new List<T3>();

            foreach( var tuple in tuples )
            {
                list1.Add( tuple.Item1 );
                list2.Add( tuple.Item2 );
                list3.Add( tuple.Item3 );
            }

            return Make( list1 as IEnumerable<T1>,list2 as IEnumerable<T2>,list3 as IEnumerable<T3> );
        }

        public static Tuple<IEnumerable<T1>,IEnumerable<T2>,IEnumerable<T3>,IEnumerable<T4>> Unzip<T1,T2,T3,T4>( IEnumerable<Tuple<T1,T2,T3,T4>> tuples )
        {
            // デフォルトの方法が見つからないので簡略だが即席で作る
            var list1 = new List<T1>();
            var list2 = new List<T2>();
            var list3 = new List<T3>();
            var list4 = new List<T4>();

            foreach( var tuple in tuples )
            {
                list1.Add( tuple.Item1 );
                list2.Add( tuple.Item2 );
                list3.Add( tuple.Item3 );
                list4.Add( tuple.Item4 );
            }

            return Make( list1 as IEnumerable<T1>,list2 as IEnumerable<T2>,list3 as IEnumerable<T3>,list4 as IEnumerable<T4>);
        }

        public static Tuple<IEnumerable<T1>,IEnumerable<T2>,IEnumerable<T3>,IEnumerable<T4>,IEnumerable<T5>> Unzip<T1,T2,T3,T4,T5>( IEnumerable<Tuple<T1,T2,T3,T4,T5>> tuples )
        {
            // デフォルトの方法が見つからないので簡略だが即席で作る
            var list1 = new List<T1>();
            var list2 = new List<T2>();
            var list3 = new List<T3>();
            var list4 = new List<T4>();
            var list5 = new List<T5>();

            foreach( var tuple in tuples )
            {
                list1.Add( tuple.Item1 );
                list2.Add( tuple.Item2 );
                list3.Add( tuple.Item3 );
                list4.Add( tuple.Item4 );
                list5.Add( tuple.Item5 );
            }

            return Make( list1 as IEnumerable<T1>,list2 as IEnumerable<T2>,list3 as IEnumerable<T3>,list4 as IEnumerable<T4>,list5 as IEnumerable<T5>);
        }
    }
}
