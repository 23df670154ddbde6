/*
 * Builds and lays out the 3D tiles of one seat's called sets (naki sets) in up to four slots, each
 * holding up to four tiles. add() routes a call to a new slot, or to addKAKAN/addANKAN, spawning
 * tiles through PaiSpawner and hiding seat 0's tiles when DispConfig says so. recalcTranslation()
 * then parents every tile under the seat's offsetter object, places and rotates them, records
 * m_local_left_border and refreshes the touch areas. m_last_naki_set links add() to the
 * motion-flag helpers. The getters expose tiles by slot, number or motion order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ObjDisp{
/// <summary>
/// Per-seat holder of called sets. The same class serves the normal table (DEFAULT_SPACE) and a
/// cut-in view (CUTIN_SPACE), chosen by m_is_for_cutin.
/// </summary>
public class PaiSeatNAKIHAI{
/// <summary>
/// Slot count for m_front; the layout and query loops all iterate this many slots.
/// </summary>
private const int MAX_NAKI_SET = 4;
private const int MAX_PAI      = 4;

private int           m_seat;
/// <summary>
/// When true, layout uses CUTIN_SPACE, and the motion-flag and touch-area methods return without
/// doing anything.
/// </summary>
private bool          m_is_for_cutin;
/// <summary>
/// Slots are filled from index 0 upward by add/addANKAN, so occupied slots are normally contiguous;
/// null marks an empty slot.
/// </summary>
private DispNakiSet[] m_front;
/// <summary>
/// Largest cursor.x reached while placing tiles, in offsetter-local units. Only clear() lowers it,
/// so recalcTranslation can only keep it or raise it.
/// </summary>
public  float         m_local_left_border;
/// <summary>
/// Number of sets stacked along z before the layout moves to a new column along x; kept in the
/// range 1..3.
/// </summary>
private int           m_nb_floor;
/// <summary>
/// Tile a robbing-kan check would target: the added fourth tile of a KAKAN, or tile 0 of an ANKAN.
/// </summary>
private DispPai       m_chankan_target;
/// <summary>
/// Slot written by the latest add call, or -1 after clear(); used by setLastNakihaiMotionFlag.
/// </summary>
private int           m_last_naki_set;

/// <summary>
/// Allocates the slot array before clear(), because clear() walks m_front.
/// </summary>
public PaiSeatNAKIHAI(int in_seat, bool in_is_for_cutin){
m_seat            = in_seat;
m_is_for_cutin    = in_is_for_cutin;
m_front = new DispNakiSet[MAX_NAKI_SET];
clear();
}

/// <summary>
/// Making this constructor private means every instance comes from the seat-taking constructor,
/// which allocates m_front.
/// </summary>
private PaiSeatNAKIHAI(){
}


/// <summary>
/// Destroys every set's tile objects through DispNakiSet.clear and empties the slots, then resets
/// the layout state.
/// </summary>
public void clear(){
m_chankan_target = null;
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] != null ){
    m_front[i].clear();
    m_front[i] = null;
  }
}
m_local_left_border = 0.0f;
m_nb_floor          = 1;
// On the IPHONE_4 target, seats 1 and 3 stack three sets per column; all other cases use one.
if( DispConfig.getTargetType() == DispConfig.TargetType.IPHONE_4 ) {
  if( m_seat == 1 || m_seat == 3 ){
    m_nb_floor = 3;
  }
}
m_last_naki_set  = -1;
}


/// <summary>
/// Returns false when the array is null, when no slot is free, or when a KAKAN finds no matching
/// PON. Otherwise it returns true and updates m_last_naki_set. The caller must call
/// recalcTranslation afterwards to position the new tiles.
/// </summary>
public bool add(NORLATEC.NakiType in_naki_type, int in_nakare_seat, MJM.PaiNum[] in_painum_array, bool in_is_tsumogiri){
if( in_painum_array == null ) {
  return false;
}
// KAKAN uses only element 0, the added tile, and upgrades an existing PON instead of taking a new
// slot.
if( in_naki_type == NORLATEC.NakiType.KAKAN ){
  return addKAKAN(in_painum_array[0]);
}
if( in_naki_type == NORLATEC.NakiType.ANKAN ){
  return addANKAN(in_painum_array);
}

// The numbers are copied so later changes to the caller's array do not affect the tiles spawned
// below.
int pai_num   = in_painum_array.Length;
var painum_nk = new MJM.PaiNum[ pai_num ];
in_painum_array.CopyTo(painum_nk, 0);
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] != null ){
    continue;
  }
  //Set m_front
  m_front[i] = new DispNakiSet();
  m_front[i].m_naki_type  = in_naki_type;
  m_front[i].m_nakare_seat = in_nakare_seat;
  // This is the position of the tile turned sideways to show which seat it was taken from, or -1
  // if no tile is turned.
  int side_loc = getSidewayLocation(in_naki_type, m_seat, in_nakare_seat);
  // Element 0 goes to the sideways position, and the other tiles are taken from the end of the
  // array backwards. Example: PON [a,b,c] with side_loc 1 gives the order c,a,b; with side_loc -1
  // it gives c,b,a.
  int last_flat = pai_num - 1;
  for(int j=0; j<pai_num; ++j){
    if( j == side_loc ){
      m_front[i].m_dpai[j] = PaiSpawner.spawnDispPai(painum_nk[0],
                                                     Posture.OPEN_FACE,
                                                     DispConfig.LayoutID.DEFAULT_SPACE);
      if( in_is_tsumogiri ) {
        m_front[i].m_dpai[j].IsTsumogiri = true;
      }

      // The sideways tile carries the reach flag and tsumogiri mark; reqAssistMark_Genbutsu later
      // reads the flag from this tile.
      m_front[i].m_dpai[j].Status.SetReachFlag();
    } else {
      m_front[i].m_dpai[j] = PaiSpawner.spawnDispPai(painum_nk[last_flat--],
                                                     Posture.OPEN_FACE,
                                                     DispConfig.LayoutID.DEFAULT_SPACE);
    }
    // Seat 0's tiles are spawned but hidden when seat 0's hand display is off;
    // resetRenderActiveFlag shows them again.
    if( DispConfig.checkDispSeat0Tehai() == false ) {
      if( m_seat == 0 ){
        m_front[i].m_dpai[j].setRenderActive(false);
      }
    }
  } //for(j)
  m_last_naki_set = i;
  return true;
}//for(i) [disp pai list]
return false;
}


public DispPai getChankanTarget(){
return m_chankan_target;
}


/// <summary>
/// Places every tile relative to the seat's offsetter, set by set, with cursor holding the running
/// position. Sets advance along +x, or stack along -z when m_nb_floor is above 1. It returns early
/// without moving anything if the layout object is missing.
/// </summary>
public void recalcTranslation(){
//Obtain pivot
GameObject go_offsetter;
if( m_is_for_cutin ){
  go_offsetter = DispConfig.getLayoutNakihaiOffsetter(m_seat, DispConfig.LayoutID.CUTIN_SPACE);
} else {
  go_offsetter = DispConfig.getLayoutNakihaiOffsetter(m_seat, DispConfig.LayoutID.DEFAULT_SPACE);
}
if( go_offsetter == null ){
  return;
}

//Initialize
Vector3 pai_size = DispConfig.getPaiSize();
float pai_width  = pai_size.x;
float pai_height = pai_size.y;
float pai_depth  = pai_size.z;
Quaternion angle_default   = Quaternion.Euler(  0.0f,   0.0f,   0.0f );
Quaternion angle_side      = Quaternion.Euler(  0.0f, -90.0f,   0.0f );
Quaternion angle_inv       = Quaternion.Euler(  0.0f, 180.0f, 180.0f );
float      NAKIHAI_OFFSET  = 0.5f;
// The y value of half a tile height lifts each tile's center so its base sits at the offsetter's
// origin.
var cursor = new Vector3(0.0f, pai_height*0.5f, 0.0f);

var set_base = new Vector3(0.0f, pai_height*0.5f, 0.0f);

//Adjusting coordinate
//  from the center point of pai
//  to the center origin
for(int i=0; i<MAX_NAKI_SET; ++i){
  //Obtain NakiSet
  DispNakiSet naki_set = m_front[i];
  if( naki_set == null ){
    continue;
  }
  // The set's start is saved so the next set's position can be derived from it after this set's
  // tiles have moved cursor.
  set_base = cursor;
  naki_set.m_base_offset = cursor;

  int side_loc = getSidewayLocation(naki_set.m_naki_type, m_seat, naki_set.m_nakare_seat);

  for(int j=0; j<MAX_PAI; ++j){
    //Obtain DispPai
    if( naki_set.m_dpai[j] == null ){
      continue;
    }
    GameObject go_pai = naki_set.m_dpai[j].gobj;
    go_pai.transform.parent = go_offsetter.transform;

    // The added KAKAN tile at index 3 is placed last in j order, after the sideways PON tile it
    // sits beside has already been positioned in this pass.
    if( naki_set.m_naki_type == NORLATEC.NakiType.KAKAN && j == MAX_PAI-1 ) {
      // 追加した牌
      Vector3 adjust_pos = go_pai.transform.localPosition;

      // This relative seat minus one is the PON's sideways index from getSidewayLocation. Example:
      // relative seat 2 gives side_loc 1, so the added tile goes one tile width toward -z from
      // m_dpai[1].
      int base_pai_index = (naki_set.m_nakare_seat - m_seat + 4) % 4;
      GameObject go_pon = naki_set.m_dpai[base_pai_index - 1].gobj;
      Vector3 angle_pos = go_pon.transform.localPosition;
      adjust_pos = angle_pos;
      adjust_pos.z -= pai_width;
      go_pai.transform.localPosition = adjust_pos;

      // 回転_UP
      go_pai.transform.localRotation = angle_side;
      continue;
    }

    // A sideways tile takes pai_depth along x. The half-steps center it, and z returns to its
    // start afterwards. Example: depth 1.4 moves cursor.x by 1.4.
    if( j == side_loc ){
      cursor.x += pai_depth*0.5f;
      cursor.z -= pai_width*0.5f;
      go_pai.transform.localPosition = cursor;
      //Rotate to side
      go_pai.transform.localRotation = angle_side;
      cursor.x += pai_depth*0.5f;
      cursor.z += pai_width*0.5f;
    } else {
      // An upright tile takes pai_width along x, and its center is pushed half a depth toward -z.
      cursor.x += pai_width*0.5f;
      cursor.z -= pai_depth*0.5f;
      go_pai.transform.localPosition = cursor;
      // In an ANKAN, the two end tiles (0 and 3, spawned CLOSE_FACE) are flipped by angle_inv; the
      // middle two stay in default orientation.
      if( naki_set.m_naki_type == NORLATEC.NakiType.ANKAN ) {
        if( j == 0 || j == 3 ) {
          go_pai.transform.localRotation = angle_inv;
        } else {
          go_pai.transform.localRotation = angle_default;
        }
      } else {
        go_pai.transform.localRotation = angle_default;
      }
      cursor.x += pai_width*0.5f;
      cursor.z += pai_depth*0.5f;
    }
    m_local_left_border = Mathf.Max(m_local_left_border, cursor.x);
  }//for(j) [PAI_PER_NAKI]

  cursor = set_base;
  // The last set of each column moves the layout to a new column. Example: with m_nb_floor 3, sets
  // 0 and 1 stack along -z, set 2 advances x, and set 3 opens a new column at z = 0.
  if( i % m_nb_floor == (m_nb_floor-1) ){
    switch( m_nb_floor ){
    default:
    case 1:
      cursor.x += DispConfig.getNakiSize(naki_set.m_naki_type).x;
    break;

    case 2:
    case 3:
      // With several floors, the column width is taken from slots 0 and 1, so both must be filled
      // by the time this case runs.
      float set_width1 = DispConfig.getNakiSize(m_front[0].m_naki_type).x;
      float set_width2 = DispConfig.getNakiSize(m_front[1].m_naki_type).x;
      cursor.x += Mathf.Max( set_width1, set_width2 );
    break;
    }
    cursor.x += NAKIHAI_OFFSET;
    cursor.z = 0.0f;
  } else {
    // Otherwise the next set stacks behind this one by the set's z size plus the gap.
    cursor.z -= DispConfig.getNakiSize(naki_set.m_naki_type).z;
    cursor.z -= NAKIHAI_OFFSET;
  }

}//for(i) [NAKI SET]

// Touch areas are resized after the move so they follow the tiles' new positions.
updateTouchArea();
}//func:recalcTranslation()]


/// <summary>
/// Returns the far x edge of the called sets in seat-local space: the layout x, plus the offsetter
/// x, plus m_local_left_border. It returns 0 if either layout object is missing, and is only up to
/// date after recalcTranslation.
/// </summary>
public float getLeftBorder_SeatLocal(){
//Obtain pivot
GameObject go_offsetter;
GameObject go_naki;
if( m_is_for_cutin ){
  go_naki      = DispConfig.getLayoutNakihai(m_seat, DispConfig.LayoutID.CUTIN_SPACE);
  go_offsetter = DispConfig.getLayoutNakihaiOffsetter(m_seat, DispConfig.LayoutID.CUTIN_SPACE);
} else {
  go_naki      = DispConfig.getLayoutNakihai( m_seat, DispConfig.LayoutID.DEFAULT_SPACE);
  go_offsetter = DispConfig.getLayoutNakihaiOffsetter(m_seat, DispConfig.LayoutID.DEFAULT_SPACE);
}
if( go_offsetter == null || go_naki == null ){
  return 0.0f;
}

float ret = go_naki.transform.localPosition.x;
ret += go_offsetter.transform.localPosition.x;
ret += m_local_left_border;
return ret;
}//func:getLeftBorder_SeatLocal()]


/// <summary>
/// PN_NULL means no number filter. With in_ignore_red5, a red five matches its plain number. With
/// in_ignore_now_motion, sets flagged m_motion_now are skipped. Results come in slot order, then
/// tile index order.
/// </summary>
public GameObject[] getGameObjectArray(MJM.PaiNum in_painum=MJM.PaiNum.PN_NULL, bool in_ignore_red5=true, bool in_ignore_now_motion=false){
var list = new List<GameObject>();
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] == null ){
    continue;
  }
  if( in_ignore_now_motion ) {
    if( m_front[i].m_motion_now ){
      continue;
    }
  }
  for(int j=0; j<MAX_PAI; ++j){
    if( m_front[i].m_dpai[j] == null ){
      continue;
    }
    if( in_painum != MJM.PaiNum.PN_NULL ){
      MJM.PaiNum painum = m_front[i].m_dpai[j].painum;
      if( in_ignore_red5 ){
        if( PaiControlUtil.comparePaiNumWithoutRED5(painum, in_painum) == false ){
          continue;
        }
      } else {
        if( painum != in_painum ){
          continue;
        }
      }
    }
    list.Add(m_front[i].m_dpai[j].gobj);
  }
}
return list.ToArray();
}


/// <summary>
/// Returns all tiles except those of sets currently flagged as in motion. The red-five flag has no
/// effect here because no number is filtered.
/// </summary>
public GameObject[] getGameObjectArray_WithoutMotion(){
return getGameObjectArray(MJM.PaiNum.PN_NULL, false, true);
}


/// <summary>
/// Flags the set written by the latest add call. This does nothing for cut-in instances or before
/// any add since clear().
/// </summary>
public void setLastNakihaiMotionFlag(){
if( m_is_for_cutin ) {
  return;
}
if( m_last_naki_set == -1 ) {
  return;
}
if( m_front[m_last_naki_set] == null ) {
  return;
}
m_front[m_last_naki_set].m_motion_now = true;
}


/// <summary>
/// Clears the motion flag on every set.
/// </summary>
public void clearPastNakihaiMotionFlag(){
if( m_is_for_cutin ) {
  return;
}
for(int i=0; i<MAX_NAKI_SET; ++i) {
  if( m_front[i] == null ) {
    continue;
  }
  m_front[i].m_motion_now = false;
}
}


public int getLastNakiSetID(){
return m_last_naki_set;
}


public enum NakiArrayOrder {
  DISP_ORDER,
  MOTION_ORDER,
}

/// <summary>
/// in_set_id is used as an index without a range check, so it must be 0..3. Returns null for an
/// empty slot or an unlisted naki type. The array size equals the number of non-null tiles.
/// </summary>
public GameObject[] getGameObjectArray_NakiSet(int in_set_id, NakiArrayOrder in_array_order){
int valid_pai = 0;
if( m_front[in_set_id] == null ){
  return null;
}
for(int i=0; i<MAX_PAI; ++i){
  if( m_front[in_set_id].m_dpai[i] == null ){
    continue;
  }
  ++valid_pai;
}

// MOTION_ORDER reads tiles in these index orders. A null index 3 in a three-tile set is skipped,
// so CHI/PON yields tiles 2,1,0.
int[] order_array_chi_pon = new int[]{2, 1, 0, 3};
int[] order_array_minkan  = new int[]{3, 2, 1, 0};
int[] order_array_ankan   = new int[]{3, 2, 1, 0};
int[] order_array_kakan   = new int[]{2, 1, 0, 3};
int[] order_array;
switch(m_front[in_set_id].m_naki_type){
case NORLATEC.NakiType.CHI:
case NORLATEC.NakiType.PON:
  order_array = order_array_chi_pon;
break;
case NORLATEC.NakiType.MINKAN:
  order_array = order_array_minkan;
break;
case NORLATEC.NakiType.ANKAN:
  order_array = order_array_ankan;
break;
case NORLATEC.NakiType.KAKAN:
  order_array = order_array_kakan;
break;
default:
return null;
}
var return_val = new GameObject[valid_pai];
int count=0;
for(int i=0; i<MAX_PAI; ++i){
  DispPai dpai;
  if( in_array_order == NakiArrayOrder.MOTION_ORDER ){
    dpai = m_front[in_set_id].m_dpai[order_array[i]];
  } else {
    dpai = m_front[in_set_id].m_dpai[i];
  }
  if( dpai == null ){
    continue;
  }
  return_val[count++] = dpai.gobj;
}

return return_val;
}//func


/// <summary>
/// A negative id collects every set's tiles in slot order. A non-negative id returns just that
/// set's tiles, or null if its slot is empty.
/// </summary>
public DispPai[] getDispPaiArray(int in_set_id=-1){
if( in_set_id >= 0 ) {
  return getDispPaiArray_Inner(in_set_id);
} else {
  var list = new List<DispPai>();
  for(int i=0; i<MAX_NAKI_SET; ++i){
    DispPai[] arr = getDispPaiArray_Inner(i);
    if( arr == null ) {
      continue;
    }
    foreach(DispPai dpai in arr) {
      list.Add(dpai);
    }
  }
  return list.ToArray();
}
}//func:getDispPaiArray()]

private DispPai[] getDispPaiArray_Inner(int in_set_id){
if( m_front[in_set_id] == null ) {
  return null;
}

var list = new List<DispPai>();
for(int j=0; j<MAX_PAI; ++j){
  DispPai dpai = m_front[in_set_id].m_dpai[j];
  if( dpai == null ) {
    continue;
  }
  list.Add(dpai);
}
return list.ToArray();
}//func:getDispPaiArray_Inner()]


/// <summary>
/// This is the set's starting cursor recorded by the last recalcTranslation. It returns zero for an
/// invalid or empty slot.
/// </summary>
public Vector3 getBaseOffset(int in_naki_set){
if( in_naki_set < 0 || in_naki_set >= MAX_NAKI_SET ){
  return Vector3.zero;
}
if( m_front[in_naki_set] == null ){
  return Vector3.zero;
}
return m_front[in_naki_set].m_base_offset;
}

/// <summary>
/// NONE counts all occupied slots; any other type counts only sets of that type.
/// </summary>
public int getNumOfNakiSet(NORLATEC.NakiType in_naki_type = NORLATEC.NakiType.NONE){
int ret = 0;
for(int i=0; i<MAX_NAKI_SET; ++i) {
  if( m_front[i] == null ) {
    continue;
  }
  if( in_naki_type != NORLATEC.NakiType.NONE ) {
    if( m_front[i].m_naki_type != in_naki_type ){
      continue;
    }
  }
  ret++;
}
return ret;
}

public NORLATEC.NakiType getNakiType(int in_naki_set) {
if( in_naki_set < 0 || in_naki_set >= MAX_NAKI_SET ){
  return NORLATEC.NakiType.NONE;
}
if( m_front[in_naki_set] == null ){
  return NORLATEC.NakiType.NONE;
}
return m_front[in_naki_set].m_naki_type;
}

/// <summary>
/// Returns the relative seat the set was taken from. Example: seat 0 calling from seat 2 gives 2.
/// ANKAN stores -1 as its seat, so it gives (3 - m_seat) % 4 instead of -1.
/// </summary>
public int getNakiDir(int in_naki_set) {
if( in_naki_set < 0 || in_naki_set >= MAX_NAKI_SET ){
  return -1;
}
if( m_front[in_naki_set] == null ){
  return -1;
}
return (m_front[in_naki_set].m_nakare_seat + 4 - m_seat) % 4;
}

/// <summary>
/// Returns the number of the first PON's tile 0, in slot order, which addKAKAN also matches
/// against. Returns PN_NULL if there is no PON.
/// </summary>
public MJM.PaiNum getPaiNumToKAKAN(){
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] == null ){
    continue;
  }
  if( m_front[i].m_naki_type != NORLATEC.NakiType.PON ){
    continue;
  }
  return m_front[i].m_dpai[0].painum;
}
return MJM.PaiNum.PN_NULL;
}

public int getNumOfFloor(){
return m_nb_floor;
}

/// <summary>
/// Values outside 1..3 are ignored. clear() restores the target-based default.
/// </summary>
public void setNumOfFloor(int in_nb_floor){
if( in_nb_floor < 1 || in_nb_floor > 3 ){
  return;
}
m_nb_floor = in_nb_floor;
}

/// <summary>
/// Shows every tile, including seat-0 tiles hidden at spawn.
/// </summary>
public void resetRenderActiveFlag(){
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] == null ){
    continue;
  }
  for(int j=0; j<MAX_PAI; ++j){
    if( m_front[i].m_dpai[j] == null ){
      continue;
    }
    m_front[i].m_dpai[j].setRenderActive(true);
  }
}
}

/// <summary>
/// Maps the relative seat to the tile index turned sideways. For CHI/PON/KAKAN, relative seats
/// 1/2/3 give 0/1/2; for MINKAN they give 0/2/3. ANKAN, other types and relative seat 0 give -1.
/// </summary>
int getSidewayLocation(NORLATEC.NakiType in_naki_type, int in_naki_seat, int in_nakare_seat){
int rel_seat = (in_nakare_seat - in_naki_seat + 4) % 4;
switch(in_naki_type ){
case NORLATEC.NakiType.ANKAN:
return -1;

case NORLATEC.NakiType.MINKAN:
if( rel_seat == 1 ){
  return 0;
} else if( rel_seat == 2 ){
  return 2;
} else if( rel_seat == 3 ){
  return 3;
}
break;

case NORLATEC.NakiType.CHI:
case NORLATEC.NakiType.PON:
case NORLATEC.NakiType.KAKAN:
if( rel_seat == 1 ){
  return 0;
} else if( rel_seat == 2 ){
  return 1;
} else if( rel_seat == 3 ){
  return 2;
}
break;
}
return -1;
}


/// <summary>
/// Upgrades the first PON whose number matches, ignoring red fives. The new tile goes in index 3
/// and the set becomes KAKAN. Returns false if no PON matches.
/// </summary>
private bool addKAKAN(MJM.PaiNum in_painum){
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] == null ){
    continue;
  }
  if( m_front[i].m_naki_type != NORLATEC.NakiType.PON ){
    continue;
  }
  MJM.PaiNum painum_a = m_front[i].m_dpai[0].painum;
  MJM.PaiNum painum_k = in_painum;
  if( PaiControlUtil.comparePaiNumWithoutRED5(painum_a, painum_k) == false ){
    continue;
  }
  m_front[i].m_naki_type = NORLATEC.NakiType.KAKAN;
  m_front[i].m_dpai[MAX_PAI-1] = PaiSpawner.spawnDispPai(in_painum,
                                                              Posture.OPEN_FACE,
                                                              DispConfig.LayoutID.DEFAULT_SPACE);
  if( DispConfig.checkDispSeat0Tehai() == false ) {
    if( m_seat == 0 ){
      m_front[i].m_dpai[MAX_PAI-1].setRenderActive(false);
    }
  }
  m_chankan_target = m_front[i].m_dpai[MAX_PAI-1];
  m_last_naki_set = i;
  return true;
}
return false;
}

/// <summary>
/// Fills the first free slot with a closed kan. Only the count of red fives in the input matters;
/// all four numbers are rebuilt from element 0.
/// </summary>
private bool addANKAN(MJM.PaiNum[] in_painum_array){
for(int i=0; i<MAX_NAKI_SET; ++i){
  if( m_front[i] != null ){
    continue;
  }
  //Set m_front
  m_front[i] = new DispNakiSet();
  m_front[i].m_naki_type  = NORLATEC.NakiType.ANKAN;
  m_front[i].m_nakare_seat = -1;
  var painum_ank = new MJM.PaiNum[MAX_PAI];
  int red_num  = 0;
  for(int j=0; j<in_painum_array.Length; ++j) {
    if( PaiControlUtil.checkPaiNumRED5(in_painum_array[j]) ){
      red_num++;
    }
  }

  // Red fives are placed first at indices 2,1,0,3. Example: one red five lands on index 2, an
  // open-face tile, and the rest are plain.
  int[] order_array_ankan   = new int[]{2, 1, 0, 3};
  MJM.PaiNum a_painum = in_painum_array[0];
  for(int j=0; j<MAX_PAI; ++j ) {
    if( j < red_num ) {
      painum_ank[order_array_ankan[j]] = PaiControlUtil.getPaiNumWithRED5(a_painum);
    } else {
      painum_ank[order_array_ankan[j]] = PaiControlUtil.getPaiNumWithoutRED5(a_painum);
    }
  }

  // Indices 0 and 3 spawn face down and 1 and 2 face up.
  for(int j=0; j<MAX_PAI; ++j){
    if( j == 0 || j == MAX_PAI-1 ){
      m_front[i].m_dpai[j] = PaiSpawner.spawnDispPai(painum_ank[j],
                                                     Posture.CLOSE_FACE,
                                                     DispConfig.LayoutID.DEFAULT_SPACE);
    } else {
      m_front[i].m_dpai[j] = PaiSpawner.spawnDispPai(painum_ank[j],
                                                     Posture.OPEN_FACE,
                                                     DispConfig.LayoutID.DEFAULT_SPACE);
    }

    if( DispConfig.checkDispSeat0Tehai() == false ) {
      if( m_seat == 0 ){
        m_front[i].m_dpai[j].setRenderActive(false);
      }
    }
  }

  m_chankan_target = m_front[i].m_dpai[0];
  m_last_naki_set = i;
  return true;
}//for(i) [disp pai list]
return false;
}


/// <summary>
/// Runs only when assist is enabled and not for cut-in. Visible tiles get their touch area resized
/// or created; hidden tiles have theirs disabled.
/// </summary>
public void updateTouchArea(){
if( m_is_for_cutin ){
  return;
}
if( DispConfig.checkAssistEnable() ){
  for(int i=0; i<MAX_NAKI_SET; ++i){
    if( m_front[i] == null ){
      continue;
    }
    for(int j=0; j<MAX_PAI; ++j){
      DispPai dpai = m_front[i].m_dpai[j];
      if( dpai == null ){
        continue;
      }
      if( dpai.gobj == null ){
        continue;
      }
      PaiTouchArea ta = dpai.m_pai_touch;
      if( dpai.isRenderActive() ){
        if( ta.isTouchAreaEnable() ){
          ta.resizeTouchArea(dpai.gobj, null);
        } else {
          ta.enableTouchArea(dpai.gobj, null, null, null, null, null);
        }
      } else {
        if( ta.isTouchAreaEnable() ){
          ta.disableTouchArea();
        }
      }
    }
  }
} //checkAssistEnable
}


/// <summary>
/// Each frame, every tile's touch area runs the SAME_PAI assist with that tile's number, under the
/// same cut-in and assist conditions as updateTouchArea.
/// </summary>
public void OnUpdate(){
if( m_is_for_cutin ){
  return;
}
if( DispConfig.checkAssistEnable() ){
  for(int i=0; i<MAX_NAKI_SET; ++i){
    if( m_front[i] == null ){
      continue;
    }
    for(int j=0; j<MAX_PAI; ++j){
      DispPai dpai = m_front[i].m_dpai[j];
      if( dpai == null ){
        continue;
      }
      PaiTouchArea ta = dpai.m_pai_touch;
      PaiTouchArea.AssistType[] types = new PaiTouchArea.AssistType[]{
        PaiTouchArea.AssistType.SAME_PAI,
      };
      ta.OnUpdate_WithAssist(types, dpai.painum);
    }
  }
} //checkAssistEnable
}


/// <summary>
/// Marks the sideways tile of each non-ANKAN set as genbutsu and returns the marked tiles. A tile
/// is marked if it was taken from in_reached_seat, or if its status holds that seat's reach flag.
/// Sets with no sideways tile are skipped.
/// </summary>
public List<DispPai> reqAssistMark_Genbutsu(int in_reached_seat){
var list = new List<DispPai>();
foreach(DispNakiSet ns in m_front){
  if( ns == null ){
    continue;
  }
  if( ns.m_naki_type == NORLATEC.NakiType.ANKAN ){
    continue;
  }
  int loc = getSidewayLocation(ns.m_naki_type, m_seat, ns.m_nakare_seat);
  if( loc == -1 ){
    continue;
  }
  DispPai dp = ns.m_dpai[loc];
  if( ns.m_nakare_seat != in_reached_seat ){
    if( dp.Status.GetReachFlag(in_reached_seat) == false ){
      continue;
    }
  }
  dp.IsGenbutsu = true;
  list.Add(dp);
}
return list;
}//func:reqAssistMark_Genbutsu()]


/// <summary>
/// One slot's tiles, indexed by position in the set, plus the naki type, source seat, layout start
/// and motion flag.
/// </summary>
private class DispNakiSet{
public DispPai[]     m_dpai;
public NORLATEC.NakiType  m_naki_type;
public int           m_nakare_seat;
public Vector3       m_base_offset;
public bool          m_motion_now;

public DispNakiSet(){
  m_dpai = new DispPai[MAX_PAI];
  clear();
}

public void clear(){
  for(int i=0; i<MAX_PAI; ++i){
    if( m_dpai[i] != null ){
      // The touch area is released before the GameObject is destroyed, and the slot is then set to
      // null so no destroyed object stays referenced.
      m_dpai[i].disableTouchArea();
      UnityEngine.Object.Destroy(m_dpai[i].gobj);
      m_dpai[i] = null;
    }
  }
  // MAX and -1 mark a cleared set.
  m_naki_type   = NORLATEC.NakiType.MAX;
  m_nakare_seat = -1;
  m_base_offset = Vector3.zero;
  m_motion_now  = false;
}
}//cls:DispNakiSet]

}//cls:PaiSeatNAKIHAI]
}//namespace ObjDisp]
