/*
 * Static helpers for tile display: red-five handling, hand-size bucketing, dora marking and motion
 * offsets. The red-five helpers map each of the three suit fives (man, sou, pin) between its plain
 * and red PaiNum. This lets other code compare tiles while ignoring redness, and build PaiData
 * holding the plain number plus an aka flag. The dora checks read the seat-0 player's bakyou dora
 * list through DispManager. The offset calculators read a seat's layout objects from DispConfig
 * and combine their local positions with fixed offsets scaled by the caller's factor.
 */
using UnityEngine;
using LayoutID=DispConfig.LayoutID;
using MJM;
using System.Linq;
using Game.Player;

namespace ObjDisp
{
    public class PaiControlUtil
    {
        //------------------------------------
        public static bool comparePaiNumWithoutRED5( PaiNum in_painum0, PaiNum in_painum1 )
        {
            // Both sides are reduced to the plain five first, so PN_MAN_5R equals PN_MAN_5, while
            // every other tile compares directly.
            if ( getPaiNumWithoutRED5( in_painum0 ) == getPaiNumWithoutRED5( in_painum1 ) )
            {
                return( true );
            }
            return( false );
        }

        //------------------------------------
        public static bool checkPaiNumRED5( PaiNum in_painum )
        {
            // Only the three red fives return true.
            switch ( in_painum )
            {
            case PaiNum.PN_MAN_5R:
                return( true );
            case PaiNum.PN_SOU_5R:
                return( true );
            case PaiNum.PN_PIN_5R:
                return( true );
            default:
                break;
            }
            return( false );
        }

        //------------------------------------
        public static PaiNum getPaiNumWithRED5( PaiNum in_painum )
        {
            // Maps a plain five to its red form; every other value, including an already-red five,
            // comes back unchanged.
            switch ( in_painum )
            {
            case PaiNum.PN_MAN_5:
                return( PaiNum.PN_MAN_5R );
            case PaiNum.PN_SOU_5:
                return( PaiNum.PN_SOU_5R );
            case PaiNum.PN_PIN_5:
                return( PaiNum.PN_PIN_5R );
            default:
                break;
            }
            return( in_painum );
        }


        //------------------------------------
        public static PaiNum getPaiNumWithoutRED5( PaiNum in_painum )
        {
            // Maps a red five to its plain form; every other value comes back unchanged.
            switch ( in_painum )
            {
            case PaiNum.PN_MAN_5R:
                return( PaiNum.PN_MAN_5 );
            case PaiNum.PN_SOU_5R:
                return( PaiNum.PN_SOU_5 );
            case PaiNum.PN_PIN_5R:
                return( PaiNum.PN_PIN_5 );
            default:
                break;
            }
            return( in_painum );
        }

        //------------------------------------
        public static PaiData createPaiData( PaiNum in_painum )
        {
            PaiData pd = new PaiData();
            // The number is stored without redness and the redness moves to aka, e.g. PN_SOU_5R
            // gives paiNum PN_SOU_5 with aka true, while PN_SOU_5 gives PN_SOU_5 with aka false.
            pd.paiNum = getPaiNumWithoutRED5( in_painum );
            pd.aka    = checkPaiNumRED5( in_painum );
            return( pd );
        }

        //------------------------------------
        public static TEHAI_REST_FORM getTehaiRestForm( int in_nb_tehai )
        {
            // Buckets a tile count down to the nearest of 1, 4, 7, 10 or 13, e.g. 8 gives REST_7
            // and 14 or more gives REST_13; zero and negative counts fall into REST_1.
            if ( in_nb_tehai < 4 )
            {
                return( TEHAI_REST_FORM.REST_1 );
            }
            if ( in_nb_tehai < 7 )
            {
                return( TEHAI_REST_FORM.REST_4 );
            }
            if ( in_nb_tehai < 10 )
            {
                return( TEHAI_REST_FORM.REST_7 );
            }
            if ( in_nb_tehai < 13 )
            {
                return( TEHAI_REST_FORM.REST_10 );
            }
            return( TEHAI_REST_FORM.REST_13 );
        }

        //------------------------------------
        public static int getNumOfTehaiWithoutTsumohai( int in_nb_tehai )
        {
            // Uses the same thresholds as getTehaiRestForm but returns the count, so 5 gives 4 and
            // 12 gives 10; changing the thresholds in only one of the two makes them disagree.
            if ( in_nb_tehai < 4 )
            {
                return( 1 );
            }
            if ( in_nb_tehai < 7 )
            {
                return( 4 );
            }
            if ( in_nb_tehai < 10 )
            {
                return( 7 );
            }
            if ( in_nb_tehai < 13 )
            {
                return( 10 );
            }
            return( 13 );
        }

        //------------------------------------
        public static bool isPassiveDoraLitActive()
        {
            // Returns true only when the device dora-colour switch is on and practice mode is not
            // busy.
            if ( !Config.ConfigWatcher.Config.Device.DoraColorSW )
            {
                return ( false );
            }
            if ( Menu.TrainingMode.GlobalTrainingStatus.IsPracticeBusy ) // Disable Dora color in the practice mode
            {
                return ( false );
            }

            return ( true );
        }

        //------------------------------------
        public static bool[] isDoraLitTarget( PaiData[] in_pd_array, bool in_is_passive )
        {
            // Every entry starts false; if seat 0 has no player or no bakyou, the whole array
            // comes back false.
            bool[] is_dora_array = new bool[ in_pd_array.Length ];

            PlayerBase my_pl = DispManager.getRefPlayerBySeat(0);
            if ( my_pl != null && my_pl.bakyou != null )
            {
                foreach ( var n in in_pd_array.Select( (pd,idx) => new{ pd, idx } ) )
                {
                    // In passive mode any red five is marked without consulting the dora list.
                    if ( in_is_passive )
                    {
                        if ( n.pd.aka )
                        {
                            is_dora_array[ n.idx ] = true;
                            continue;
                        }
                    }

                    // The comparison ignores redness, so a plain five in the dora list also marks
                    // the red five of that suit.
                    foreach ( PaiNum painum in my_pl.bakyou.omo_dora )
                    {
                        if ( PaiControlUtil.comparePaiNumWithoutRED5( painum, n.pd.paiNum ) )
                        {
                            is_dora_array[ n.idx ] = true;
                            continue;
                        }
                    }
                }
            }
            return( is_dora_array );
        }

        //------------------------------------
        public static bool isDoraLitTarget( PaiData in_pd, bool in_is_passive )
        {
            // Wraps the single tile in a one-element array and returns that element's result.
            return( isDoraLitTarget( new PaiData[] { in_pd }, in_is_passive )[0] );
        }

        //------------------------------------
        public static bool isDoraLitTarget( PaiNum in_painum, bool in_is_passive )
        {
            // Builds a PaiData from the number and defers to the PaiData overload.
            return( isDoraLitTarget( new PaiData( in_painum ), in_is_passive ) );
        }

        //------------------------------------
        public static bool comparePaiNumForPassiveDoraLit( PaiNum in_dora, PaiNum in_target )
        {
            // A red-five dora matches only that exact red tile, while a plain dora matches both
            // forms of its number: dora PN_PIN_5R against target PN_PIN_5 is false, but dora
            // PN_PIN_5 against PN_PIN_5R is true.
            if ( PaiControlUtil.checkPaiNumRED5( in_dora ) )
            {
                return ( in_target == in_dora );
            }

            return ( PaiControlUtil.comparePaiNumWithoutRED5( in_target, in_dora ) );
        }

        //------------------------------------
        public static Vector3 calcTehaiMotionOffset( int in_seat, float in_tehai_scale, int in_tehai_id )
        {
            // The origin is the seat's hand layout position plus its offsetter's local position.
            // The fixed offsets scale with in_tehai_scale, and each tehai index moves x left by
            // one scaled tile width, e.g. scale 1 and id 2 subtract 2 * pai_size.x. y stays 0.
            Vector3 pai_size = DispConfig.getPaiSize();

            float x_offset = 11.1f * in_tehai_scale;
            float z_offset = 23.0f * in_tehai_scale;

            float orgx = DispConfig.getLayoutTehai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.x;
            float orgz = DispConfig.getLayoutTehai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.z;
            GameObject o = DispConfig.getLayoutTehaiOffsetter( in_seat, LayoutID.DEFAULT_SPACE );
            orgx += o.transform.localPosition.x;
            orgz += o.transform.localPosition.z;

            Vector3 diff = new Vector3( 0, 0, 0 );
            diff.x = orgx - x_offset;
            diff.x -= pai_size.x * in_tehai_scale * in_tehai_id;
            diff.z = orgz - z_offset;
            return( diff );
        }

        //------------------------------------
        public static Vector3 calcSutehaiMotionOffset( int in_seat, float in_sutehai_scale, Vector3 in_border_offset )
        {
            Vector3 pai_size = DispConfig.getPaiSize();

            float x_offset = 5.6761f * in_sutehai_scale;
            float z_offset = 6.3f * in_sutehai_scale;

            float orgx = DispConfig.getLayoutSutehai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.x;
            float orgz = DispConfig.getLayoutSutehai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.z;
            // Moves the origin half a scaled tile toward +x and -z.
            orgx += ( pai_size.x * in_sutehai_scale ) * 0.5f;
            orgz -= ( pai_size.z * in_sutehai_scale ) * 0.5f;

            Vector3 diff = new Vector3( 0, 0, 0 );
            // The border offset is added unscaled, and y stays 0.
            diff.x = orgx - x_offset + in_border_offset.x;
            diff.z = orgz - z_offset + in_border_offset.z;
            return( diff );
        }

        //------------------------------------
        public static Vector3 calcNakihaiMotionOffset( int in_seat, float in_nakihai_scale, Vector3 in_base_offset )
        {
            // x_offset is negative, so subtracting it below moves x in the positive direction.
            float x_offset = -28.6f * in_nakihai_scale;
            float z_offset = 28.599998f * in_nakihai_scale;

            float orgx = DispConfig.getLayoutNakihai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.x;
            float orgz = DispConfig.getLayoutNakihai( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.z;
            // Adds the called-tile offsetter's local position, as calcTehaiMotionOffset does with
            // the hand offsetter.
            orgx += DispConfig.getLayoutNakihaiOffsetter( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.x;
            orgz += DispConfig.getLayoutNakihaiOffsetter( in_seat, LayoutID.DEFAULT_SPACE ).transform.localPosition.z;

            Vector3 diff = new Vector3( 0, 0, 0 );
            // The base offset is added unscaled, and y stays 0.
            diff.x = orgx - x_offset + in_base_offset.x;
            diff.z = orgz - z_offset + in_base_offset.z;
            return( diff );
        }

        //------------------------------------
    }

} // ObjDisp
