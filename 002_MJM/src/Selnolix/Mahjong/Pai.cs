/*
 * Holds one tile as a tile id, an index and a red-dora flag, serializable so Unity can store it.
 * Every constructor and each Set that takes an id clear mAkaDora, while the copy constructor,
 * Set(Pai) and Swap carry the flag over. SetBlank changes only the id and leaves the index and
 * flag as they were.
 */
using UnityEngine;

namespace Selnolix.Mahjong
{
    [System.Serializable]
    public class Pai
    {
        public PaiId    mPaiId;
        public int      mIndex;
        public bool     mAkaDora;

        public Pai()
        {
            mAkaDora = false;
        }
        public Pai( int pai_id, int index )
        {
            // The int is cast unchecked, so any integer becomes a PaiId even when no enum member
            // matches it.
            mPaiId      = (PaiId)pai_id;
            mIndex      = index;
            mAkaDora    = false;
        }
        public Pai( PaiId pai_id, int index )
        {
            mPaiId = pai_id;
            mIndex = index;
            mAkaDora = false;
        }

        public Pai( Pai source )
        {
            mPaiId      = source.mPaiId;
            mIndex      = source.mIndex;
            mAkaDora    = source.mAkaDora;
        }

        public Pai Clone()
        {
            // MemberwiseClone makes a shallow copy, which duplicates everything here because all
            // three fields are value types.
            return (Pai)MemberwiseClone();
        }

        public void Set( int pai_id )
        {
            mAkaDora    = false;
            mPaiId      = (PaiId)pai_id;
        }

        public void Set( PaiId pai_id )
        {
            mAkaDora    = false;
            mPaiId      = pai_id;
        }

        public void Set( PaiId pai_id, int index )
        {
            mAkaDora    = false;
            mPaiId      = pai_id;
            mIndex      = index;
        }

        public void Set( Pai source )
        {
            mPaiId      = source.mPaiId;
            mIndex      = source.mIndex;
            mAkaDora    = source.mAkaDora;
        }

        public void SetIndex(int index)
        {
            mIndex      = index;
        }
        
        public void Swap( Pai source )
        {
            // The fields are exchanged through locals, so after the call each object holds exactly
            // what the other held before.
            PaiId   save_pai_id     = mPaiId;
            int     save_index      = mIndex;
            bool    save_aka_dora   = mAkaDora;

            mPaiId  = source.mPaiId;
            mIndex  = source.mIndex;
            mAkaDora    = source.mAkaDora;

            source.mPaiId   = save_pai_id;
            source.mIndex   = save_index;
            source.mAkaDora = save_aka_dora;
        }

        public bool IsBlank()
        {
            // Blankness depends only on the id; the index and red flag are ignored.
            return mPaiId == PaiId.BLANK_ID;
        }

        public void SetBlank()
        {
            mPaiId  = PaiId.BLANK_ID;
        }
    }
}
