/*
 * Immutable value-type tuples of two, three and four items with value equality. Equals compares
 * the items position by position with object.Equals, == and != delegate to it, and GetHashCode
 * mixes the item hashes with an offset for each position, so equal tuples always hash alike. The
 * fields are readonly and set only by the constructor, and Default is the all-default tuple, the
 * same value as new Tuple<T1, T2>().
 */
using System;
using System.Diagnostics;

namespace Prj
{
    /// <summary>
    /// Tuple<T1, T2>
    /// </summary>
    [DebuggerDisplay("({Item1}, {Item2})")]
    [Serializable]
    public struct Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
    {
        public static Tuple<T1, T2> Default
        {
            get
            {
                return new Tuple<T1, T2>(default(T1), default(T2));
            }
        }

        /// <summary>
        /// readonly stops an item from being reassigned, but a mutable reference-type item can
        /// still change its own contents, and that changes equality and hashing.
        /// </summary>
        public readonly T1 Item1;
        public readonly T2 Item2;

        public Tuple(T1 item1, T2 item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }

        /// <summary>
        /// object.Equals counts two null items as equal and otherwise calls the first item's
        /// Equals; value-type items are boxed for the call.
        /// </summary>
        public bool Equals(Tuple<T1, T2> other)
        {
            return object.Equals(this.Item1, other.Item1)
                && object.Equals(this.Item2, other.Item2);
        }

        /// <summary>
        /// Both operands are structs, so neither can be null and no null check is needed.
        /// </summary>
        public static bool operator !=(Tuple<T1, T2> lhs, Tuple<T1, T2> rhs)
        {
            return !lhs.Equals(rhs);
        }

        public static bool operator ==(Tuple<T1, T2> lhs, Tuple<T1, T2> rhs)
        {
            return lhs.Equals(rhs);
        }

        public override bool Equals(Object other)
        {
            // Null, or any other type including a tuple with different type arguments, gives
            // false.
            return (other is Tuple<T1, T2>) ? Equals((Tuple<T1, T2>)other) : false;
        }

        public override int GetHashCode()
        {
            // The +891 offset makes order count: int items (1,2) hash to 892 ^ 2 = 894, while
            // (2,1) hash to 893 ^ 1 = 892. A null item contributes 0, and sums wrap on overflow in
            // the default unchecked context.
            return
                (((Item1 == null) ? 0 : Item1.GetHashCode()) + 891) ^
                (((Item2 == null) ? 0 : Item2.GetHashCode()));
        }
    }

    /// <summary>
    /// Tuple<T1, T2, T3>
    /// </summary>
    [DebuggerDisplay("({Item1}, {Item2}, {Item3})")]
    [Serializable]
    public struct Tuple<T1, T2, T3> : IEquatable<Tuple<T1, T2, T3>>
    {
        public static Tuple<T1, T2, T3> Default
        {
            get
            {
                return new Tuple<T1, T2, T3>(default(T1), default(T2), default(T3));
            }
        }

        public readonly T1 Item1;
        public readonly T2 Item2;
        public readonly T3 Item3;

        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.Item3 = item3;
        }

        public bool Equals(Tuple<T1, T2, T3> other)
        {
            return object.Equals(this.Item1, other.Item1)
                && object.Equals(this.Item2, other.Item2)
                && object.Equals(this.Item3, other.Item3);
        }

        public static bool operator !=(Tuple<T1, T2, T3> lhs, Tuple<T1, T2, T3> rhs)
        {
            return !lhs.Equals(rhs);
        }

        public static bool operator ==(Tuple<T1, T2, T3> lhs, Tuple<T1, T2, T3> rhs)
        {
            return lhs.Equals(rhs);
        }

        public override bool Equals(Object other)
        {
            return (other is Tuple<T1, T2, T3>) ? Equals((Tuple<T1, T2, T3>)other) : false;
        }

        public override int GetHashCode()
        {
            // Every position except the last gets its own offset, here 891 and 37, and 891, 37 and
            // 1113 in the four-item version, so swapping items usually changes the hash.
            return
                (((Item1 == null) ? 0 : Item1.GetHashCode()) + 891) ^
                (((Item2 == null) ? 0 : Item2.GetHashCode()) + 37) ^
                (((Item3 == null) ? 0 : Item3.GetHashCode()));
        }
    }

    /// <summary>
    /// Tuple<T1, T2, T3, T4>
    /// </summary>
    [DebuggerDisplay("({Item1}, {Item2}, {Item3}, {Item4})")]
    [Serializable]
    public struct Tuple<T1, T2, T3, T4> : IEquatable<Tuple<T1, T2, T3, T4>>
    {
        public static Tuple<T1, T2, T3, T4> Default
        {
            get
            {
                return new Tuple<T1, T2, T3, T4>(default(T1), default(T2), default(T3), default(T4));
            }
        }

        public readonly T1 Item1;
        public readonly T2 Item2;
        public readonly T3 Item3;
        public readonly T4 Item4;

        public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            this.Item1 = item1;
            this.Item2 = item2;
            this.Item3 = item3;
            this.Item4 = item4;
        }

        public bool Equals(Tuple<T1, T2, T3, T4> other)
        {
            return object.Equals(this.Item1, other.Item1)
                && object.Equals(this.Item2, other.Item2)
                && object.Equals(this.Item3, other.Item3)
                && object.Equals(this.Item4, other.Item4);
        }

        public static bool operator !=(Tuple<T1, T2, T3, T4> lhs, Tuple<T1, T2, T3, T4> rhs)
        {
            return !lhs.Equals(rhs);
        }

        public static bool operator ==(Tuple<T1, T2, T3, T4> lhs, Tuple<T1, T2, T3, T4> rhs)
        {
            return lhs.Equals(rhs);
        }

        public override bool Equals(Object other)
        {
            return (other is Tuple<T1, T2, T3, T4>) ? Equals((Tuple<T1, T2, T3, T4>)other) : false;
        }

        public override int GetHashCode()
        {
            return
                (((Item1 == null) ? 0 : Item1.GetHashCode()) + 891) ^
                (((Item2 == null) ? 0 : Item2.GetHashCode()) + 37) ^
                (((Item3 == null) ? 0 : Item3.GetHashCode()) + 1113) ^
                (((Item4 == null) ? 0 : Item4.GetHashCode()));
        }
    }
}
