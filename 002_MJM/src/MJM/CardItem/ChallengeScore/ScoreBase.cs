/*
 * Shared base for score types that takes the derived type as its type parameter. Public ToString,
 * DeepClone and both Equals overloads forward to protected abstract hooks that each score
 * implements. Both Equals overloads reject null and any runtime type mismatch before casting to
 * Derived, so equals is only reached with an instance of the same runtime type.
 */
namespace MJM.CardItem.ChallengeScore
{
    using System;
    using UnityEngine;

    public abstract class ScoreBase<Derived> where Derived : IScore
    {
        protected abstract string toString();

        protected abstract IScore deepClone();

        protected abstract bool equals(Derived other);

        protected ScoreBase()
        {
        }

        /// <summary>
        /// Sealed, so derived scores change their text only through toString.
        /// </summary>
        public sealed override string ToString()
        {
            return this.toString();
        }

        public IScore DeepClone()
        {
            return this.deepClone();
        }

        /// <summary>
        /// Applies the same checks as Equals(object), for callers holding an IScore.
        /// </summary>
        public bool Equals(IScore other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

            return this.equals((Derived)other);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.GetType() != other.GetType())
            {                
                return false;
            }

            return this.equals((Derived)other);
        }

        public override int GetHashCode()
        {
            throw new NotImplementedException();
        }
    }
}
