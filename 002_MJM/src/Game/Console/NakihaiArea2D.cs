/*
 * Keeps up to four naki sets as 2D tile objects under one root GameObject anchored to the
 * bottom-right safe-area pivot of the game console layout. addNaki either rebuilds a matching PON
 * in place as a KAKAN, or appends a new set to the left of the existing ones. In GAME_CONSOLE
 * usage, each append also rescales and recentres the root and refreshes touch areas. updateNaki
 * rebuilds everything from a Tehai: it clears the area, then converts each naki into ordered
 * display tiles through convertTehaiNaki_to_DispPaiArray and getSidewayLocation before calling
 * addNaki. update and reqAssistMark_Genbutsu walk the same sets for the assist features, and
 * OnDestroy must be called to release the root object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Console{
public class NakihaiArea2D{
  /// <summary>
  /// GAME_CONSOLE turns on the 0.65 start scale, the per-add rescaling, chankan tracking and touch
  /// areas; DISP_ONLY keeps the root at scale 1 and does none of these.
  /// </summary>
  public enum Usage{
    GAME_CONSOLE,
    DISP_ONLY,
  };

  #region メンバー変数
  private Usage m_usage;
  /// <summary>
  /// Fixed four slots, filled in order from slot 0 by addNaki; only slots below m_nb_naki are
  /// expected to be non-null.
  /// </summary>
  private NakiSet2D[] m_naki_set; // 鳴き牌のセット
  private int m_nb_naki;          // 鳴き牌の数(0-4)
  /// <summary>
  /// Set only in GAME_CONSOLE usage, to slot 3 of a set rebuilt as KAKAN or of a newly added ANKAN;
  /// the tile belongs to that set and is released with it.
  /// </summary>
  private Pai2D m_ref_last_chankan_pai; // ちょうど槍槓された牌
  private GameObject m_root_gobj; 
  /// <summary>
  /// Only stored and returned here; clear sets it back to null, and updateNaki does not assign it.
  /// </summary>
  private MJM.Tehai m_mjm_tehai;
  #endregion メンバー変数

  /// <summary>
  /// Private so that every instance is created with a Usage and therefore has a root object.
  /// </summary>
  private NakihaiArea2D()
  {
  }

  // コンストラクタの説明
  // (引数)
  // in_usage: 鳴き牌エリアの用途
  //           鳴き牌エリアの親となるオブジェクトを子として作る
  public NakihaiArea2D( Usage in_usage )
  {
    m_usage = in_usage;
    float scale = 1.0f;
    if( m_usage == Usage.GAME_CONSOLE ){
      scale = 0.65f;
    }

    m_naki_set = new NakiSet2D[4];
    m_root_gobj = GameConsole.createChildGameObject(
      "NAKIHAI_ROOT", DraveBex.LayoutBase.BOTTOM_RIGHT );

    GameConsole.ConnectToLayoutPivot( m_root_gobj, 
      DraveBex.AEScreens.GameConsole,
      DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA );
    
    // In GAME_CONSOLE usage this start scale is replaced by addNaki each time a new set is
    // appended.
    m_root_gobj.transform.localScale = new Vector3(scale,scale,1);

    m_nb_naki = 0;
    m_ref_last_chankan_pai = null;
  }

  public Pai2D RefLastChankanPai{
    get{
      return m_ref_last_chankan_pai;
    }
  }

  public MJM.Tehai tehai{
    set{
      m_mjm_tehai = value;
    }
    get{
      return m_mjm_tehai;
    }
  }

  #region パブリック関数

  /// <summary>
  /// Destroys the sets but keeps the array and root object, so sets can be added again afterwards.
  /// </summary>
  public void clear()
  {
    if(m_naki_set != null){
      for( int idx = 0; idx < m_naki_set.Length ; idx ++){
        if( m_naki_set[idx] != null ){
          m_naki_set[idx].OnDestroy();
          m_naki_set[idx] = null;
        }
      }
    }
    m_nb_naki = 0;
    m_ref_last_chankan_pai = null;
    m_mjm_tehai = null;
  }

  /// <summary>
  /// Unlike clear, this also destroys the root, after which addNaki cannot parent new sets.
  /// </summary>
  public void OnDestroy()
  {
    clear();
    if( m_root_gobj != null ){
      GameObject.Destroy( m_root_gobj );
      m_root_gobj = null;
    }
  }

  // 鳴き牌を追加
  // (引数)
  // in_naki_type: 鳴き牌の種別
  // in_naki_dir : 鳴きが行われた方向(鳴かされた人の座席)
  // in_disp_pai_array : 鳴き牌の描画用情報配列(用途+絵柄情報)
  public void addNaki( NORLATEC.NakiType in_naki_type, NakihaiLocalLayout.NakiDir in_naki_dir, 
              int in_nakare_seat, ObjDisp.DispPai[] in_disp_pai_array,
              bool in_add_kakan_as_new_set = false )
  {
    // すでにポンしてある牌へ加槓
    if( !in_add_kakan_as_new_set && in_naki_type == NORLATEC.NakiType.KAKAN ){
      // Looks for an existing PON with the same tile, ignoring the red-5 difference, and rebuilds
      // it with the new tiles while keeping the PON's position, scale, direction and nakare seat;
      // in_naki_dir and in_nakare_seat are not used on this path.
      for( int idx = 0; idx < m_nb_naki; idx ++){
        NakiSet2D target_naki = m_naki_set[idx];
        if( target_naki.m_naki_type != NORLATEC.NakiType.PON ){
          continue;
        }
        MJM.PaiNum src_painum = target_naki.m_pai[0].getPaiNum();
        MJM.PaiNum naki_painum = in_disp_pai_array[0].painum;

        if( !ObjDisp.PaiControlUtil.comparePaiNumWithoutRED5( src_painum, naki_painum ) ){
          continue;
        }

        // Captured before OnDestroy so the replacement lands exactly where the old set was.
        Vector3 pos = target_naki.gameObject.transform.localPosition;
        Vector3 scale = target_naki.gameObject.transform.localScale;

        NakihaiLocalLayout.NakiDir dir = target_naki.m_naki_dir;
        int nakare_seat = target_naki.m_nakare_seat;

        m_naki_set[idx].OnDestroy();
        m_naki_set[idx] = new NakiSet2D( in_naki_type, dir, nakare_seat, in_disp_pai_array );
        m_naki_set[idx].gameObject.transform.parent = m_root_gobj.transform;
        m_naki_set[idx].gameObject.transform.localPosition = pos;
        m_naki_set[idx].gameObject.transform.localScale = scale;

        if( m_usage == Usage.GAME_CONSOLE ){
          m_ref_last_chankan_pai = m_naki_set[idx].m_pai[3];
        }
        // Touch areas are enabled on every tile of the rebuilt set; only the appending path below
        // skips closed tiles.
        if( m_usage == Usage.GAME_CONSOLE && DispConfig.checkAssistEnable() ){
          foreach( Pai2D it in m_naki_set[idx].m_pai ){
            if( it == null ){
              continue;
            }
            it.enableTouchArea( new RectOffset() );
          }
        }
        break;
      }
      // Returns whether or not a PON matched, so a KAKAN with no matching PON adds nothing and
      // leaves the count unchanged.
      return;
    }

    // A fifth set is ignored.
    if( m_nb_naki >= 4 ){
      return;
    }

    Vector2 paisize = PaiSpawner2D.getDefaultPaiSize();
    // Spacing of 10 is added so the new set sits left of all others: with no sets the width is
    // -10, giving x = 0; with one set of width W, the new one goes to x = -(W + 10).
    Vector2 disp_size = getDispSize_WithoutScaling();
    disp_size.x += 10;  // spacing

    int naki_idx = m_nb_naki;

    m_naki_set[naki_idx] = new NakiSet2D(in_naki_type, in_naki_dir, 
                                         in_nakare_seat, in_disp_pai_array);
    m_naki_set[naki_idx].gameObject.transform.parent = m_root_gobj.transform;
    m_naki_set[naki_idx].gameObject.transform.localPosition = new Vector3( -disp_size.x, 0, 0);
    m_naki_set[naki_idx].gameObject.transform.localScale = Vector3.one;

    m_nb_naki ++;
    if( m_usage == Usage.GAME_CONSOLE ){
      // After this addition, disp_size.x spans every set including the new one.
      disp_size.x += NakihaiLocalLayout.getAreaSize(m_naki_set[naki_idx].m_naki_type, paisize).x;
      // With n sets, scale_diff equals paisize.x times getTehaiScaleX times (3n - 0.5), e.g. 2.5
      // tile widths for one set or 11.5 for four; the root scale makes the total width fit that
      // value.
      float max_disp_width = paisize.x * (15 - m_nb_naki*3);
      max_disp_width *= GameConsole.getTehaiScaleX();
      float min_disp_width = paisize.x * 14.5f;
      min_disp_width *= GameConsole.getTehaiScaleX();
      float scale_diff = min_disp_width - max_disp_width;
      m_root_gobj.transform.localScale = Vector3.one * (scale_diff/disp_size.x);
      // The root position is recomputed on every append from the current centring offset.
      float center_offset = MJM.ScreenUtil.getTehaiCenteringOffset();
      center_offset /= MJM.ScreenUtil.getResolutionScale();
      m_root_gobj.gameObject.transform.localPosition = new Vector3(-center_offset,0,0);

      // Only an appended ANKAN updates the chankan reference here; KAKAN updates it on the path
      // above.
      if( in_naki_type == NORLATEC.NakiType.ANKAN ){
        m_ref_last_chankan_pai = m_naki_set[naki_idx].m_pai[3];
      }
    }

    // The newly added set gets new touch areas, while sets already present only have theirs
    // resized; closed tiles get neither.
    if( m_usage == Usage.GAME_CONSOLE && DispConfig.checkAssistEnable() ){
      for( int idx1 = 0; idx1 < m_nb_naki; idx1 ++){
        NakiSet2D target_naki = m_naki_set[idx1];
        if( target_naki == null ){
          continue;
        }

        for( int idx2 = 0; idx2 < target_naki.m_pai.Length; idx2 ++){
          Pai2D target_pai = target_naki.m_pai[idx2];
          
          if( target_pai == null ){
            continue;
          }

          // 暗槓の場合はタッチ領域を追加しない
          if( target_pai.IsClosed ){
            continue;
          }

          // アサスト機能有効の場合はタッチ領域を広げる
          if( idx1 == naki_idx ){
            target_pai.enableTouchArea( new RectOffset() );
          }else{
            target_pai.resizeTouchArea( new RectOffset() );;
          }
        }
      }
    }
  }

  // 手牌情報から鳴き牌を追加
  public void updateNaki( NORLATEC.MahjongDefine.Kaze in_my_kaze, MJM.Tehai in_mjm_tehai )
  {
    // Clearing first also discards the stored tehai reference.
    clear();
    if( in_mjm_tehai == null ){
      return;
    }

    // If nb_naki exceeds the naki array, nothing is shown at all.
    if( in_mjm_tehai.naki.Length < in_mjm_tehai.nb_naki ){
      return;
    }

    // Each entry goes through addNaki with add-as-new-set, so a KAKAN entry becomes its own set
    // instead of merging into a PON.
    for( int idx = 0; idx < in_mjm_tehai.nb_naki; idx ++ ){
      addNakiByTehai( in_my_kaze, in_mjm_tehai.naki[idx] );
    }
  }

  // 鳴き牌エリア全体のサイズ(スケーリング前)
  public Vector2 getDispSize_WithoutScaling( float in_space_x = 10 )
  {
    // With no sets, the final subtraction leaves x at -in_space_x, which addNaki relies on to
    // place the first set at x = 0.
    Vector2 result = new Vector2( 0, 0 );

    Vector2 paisize = PaiSpawner2D.getDefaultPaiSize();

    for( int idx = 0; idx < m_nb_naki ; idx ++ ){
      Vector2 disp_size = NakihaiLocalLayout.getAreaSize( 
        m_naki_set[idx].m_naki_type, paisize );
      result.x += disp_size.x;
      result.x += in_space_x;
      // Height is the tallest set, not a sum.
      result.y = Mathf.Max( result.y, disp_size.y );
    }
    result.x -= in_space_x; // 1個以上の場合、一番端はスペース不要

    return result;
  }

  public GameObject getRootGameObject()
  {
    return m_root_gobj;
  }

  public float getRootLocalScale()
  {
    // Only the x component is returned, or 1 once the root has been destroyed.
    if( m_root_gobj == null ){
      return 1.0f;
    }

    return m_root_gobj.transform.localScale.x;
  }

  public List<Pai2D> getPai2D_Array()
  {
    List<Pai2D> result = new List<Pai2D>();
    // Tiles come out set by set in slot order, checking tile slots 0 to 3 and skipping nulls.
    for( int nakiset_idx = 0; nakiset_idx < 4; nakiset_idx ++){
      if( m_naki_set[nakiset_idx] == null ){
        continue;
      }
      for( int pai_idx = 0; pai_idx < 4; pai_idx ++){
        if( m_naki_set[nakiset_idx].m_pai[pai_idx] == null ){
          continue;
        }
        result.Add( m_naki_set[nakiset_idx].m_pai[pai_idx] );
      }
    }

    return result;
  }

  public List<NakiSet2D> getNakiSet2D()
  {
    if( m_naki_set == null ){
      return new List<NakiSet2D>();
    }

    // Keeps slot order and drops empty slots.
    return (from it in m_naki_set where !(it==null) select it).ToList();
  }
  #endregion  // パブリック関数

  #region プライベート関数
  // 手牌情報から加えられた鳴き牌を追加
  private void addNakiByTehai( NORLATEC.MahjongDefine.Kaze in_my_kaze, MJM.TehaiNaki in_naki )
  {
    // Nakis that fail conversion are skipped silently.
    ObjDisp.DispPai[] disp_pai_array;
    NakihaiLocalLayout.NakiDir naki_dir;
    bool ret = convertTehaiNaki_to_DispPaiArray( in_my_kaze, in_naki, 
                                                 out disp_pai_array, out naki_dir );
    if( !ret ){
      return;
    }

    int nakare_seat = DispManager.getKazeSeat( in_naki.kaze );
    addNaki( in_naki.type, naki_dir, nakare_seat, disp_pai_array,
             true ); //in_add_kakan_as_new_set 
  }

  private bool convertTehaiNaki_to_DispPaiArray( NORLATEC.MahjongDefine.Kaze in_my_kaze, 
      MJM.TehaiNaki in_naki, out ObjDisp.DispPai[] dpai_array, out NakihaiLocalLayout.NakiDir naki_dir )
  {
    // Both outputs are assigned before any return, so a failed call yields an empty array and
    // direction JI.
    dpai_array = new ObjDisp.DispPai[0];
    naki_dir = NakihaiLocalLayout.NakiDir.JI;
    if( in_naki == null ){
      return false;
    }

    // CHI and PON use three tiles, the three KAN types use four, and any other type is rejected.
    int disp_pai_num = 4;
    switch( in_naki.type ){
    case NORLATEC.NakiType.CHI: disp_pai_num = 3; break;
    case NORLATEC.NakiType.PON: disp_pai_num = 3; break;
    case NORLATEC.NakiType.MINKAN: break;
    case NORLATEC.NakiType.KAKAN: break;
    case NORLATEC.NakiType.ANKAN: break;
    default: 
      return false;
    }

    if( in_naki.pai.Length < disp_pai_num ){
      return false;
    }

    dpai_array = new ObjDisp.DispPai[disp_pai_num];
    for( int idx = 0; idx < disp_pai_num; idx ++){
      dpai_array[idx] = new ObjDisp.DispPai(null, MJM.PaiNum.PN_NULL, ObjDisp.PaiUsage.USAGE_NONE);
    }

    naki_dir = NakihaiLocalLayout.calcNakiDir( in_my_kaze, in_naki.kaze );

    // set pai num
    // 横向きタイルの位置を求める
    int sideway_location = getSidewayLocation( in_naki.type, naki_dir );

    // タイルを配置順に並びかえる
    List<MJM.PaiData> mjm_pai_array = new List<MJM.PaiData>();
    MJM.PaiData sideway_paidata;
    sideway_paidata = new MJM.PaiData();
    MJM.PaiData kakancha_paidata;
    kakancha_paidata = new MJM.PaiData();
    sideway_paidata.paiNum = MJM.PaiNum.PN_NULL;
    kakancha_paidata.paiNum = MJM.PaiNum.PN_NULL;
    // Walks from the last tile back to the first, so the order is reversed. For KAKAN the tile in
    // slot 3 is held back and appended at the end; the tile at in_naki.index is moved to the
    // sideways position.
    for( int idx = disp_pai_num-1; idx >= 0 ; idx -- ){
      if( in_naki.type == NORLATEC.NakiType.KAKAN && idx == 3 ){
        kakancha_paidata = in_naki.pai[idx];
        continue;
      }
      if( sideway_location != -1 && idx == in_naki.index ){
        sideway_paidata = in_naki.pai[idx];
        continue;
      }
      mjm_pai_array.Add( in_naki.pai[idx] );
    }
    if( sideway_paidata.paiNum != MJM.PaiNum.PN_NULL ){
      mjm_pai_array.Insert( sideway_location, sideway_paidata );
    }
    if( kakancha_paidata.paiNum != MJM.PaiNum.PN_NULL ){
      mjm_pai_array.Add( kakancha_paidata );
    }

    // Rejects the conversion when the reordered list does not have exactly the expected tile
    // count.
    if( mjm_pai_array.Count != dpai_array.Length ){
      return false;
    }

    int red5_num = 0;
    // 牌のセット
    for( int idx = 0; idx < dpai_array.Length; idx ++){
      dpai_array[idx].painum = ObjDisp.ObjDispUtil.getPaiNum( mjm_pai_array[idx] );
      if( ObjDisp.PaiControlUtil.checkPaiNumRED5( dpai_array[idx].painum ) ){
        red5_num ++;
      }
    }

    // 特殊処理()
    // 1. 暗槓の方向を周によらず常に決める
    if( in_naki.type == NORLATEC.NakiType.ANKAN ){
      // Each ANKAN is rewritten to one tile number, and the first red5_num slots in the order
      // 2,1,0,3 get the red variant; with one red 5, only slot 2 is red, whatever the input order
      // was.
      int[] seat_pos_array = new int[]{2,1,0,3};
      MJM.PaiNum naki_painum = 
        ObjDisp.PaiControlUtil.getPaiNumWithoutRED5( dpai_array[0].painum );
      for( int idx = 0 ; idx < 4; idx ++){
        if( idx < red5_num ){
          dpai_array[seat_pos_array[idx]].painum 
              = ObjDisp.PaiControlUtil.getPaiNumWithRED5( naki_painum );
          continue;
        }
        dpai_array[seat_pos_array[idx]].painum 
            = ObjDisp.PaiControlUtil.getPaiNumWithoutRED5( naki_painum );
      }
    }

    return true;
  }

  public void update()
  {
    // Does nothing while the assist setting is off; otherwise every tile that has a touch handler
    // is updated with the SAME_PAI assist type.
    if( DispConfig.checkAssistEnable() == false ){
      return;
    }

    for( int idx = 0; idx < m_nb_naki ; idx ++){
      NakiSet2D target_naki = m_naki_set[idx];
      if( target_naki == null ){
        continue;
      }

      for( int idx2 = 0; idx2 < target_naki.m_pai.Length ; idx2 ++){
        Pai2D target_pai = target_naki.m_pai[idx2];
        if( target_pai == null ){
          continue;
        }

        if( target_pai.m_pai_touch == null ){
          continue;
        }

        ObjDisp.PaiTouchArea.AssistType[] assist_type = 
              new ObjDisp.PaiTouchArea.AssistType[]{
          ObjDisp.PaiTouchArea.AssistType.SAME_PAI
          };
        
        target_pai.m_pai_touch.OnUpdate_WithAssist( assist_type, target_pai.getPaiNum() );
      }
    }
  }

  // 立直者の座席を受け取り、立直者の現物牌を探し、その牌のリストを返す
  public List<Pai2D> reqAssistMark_Genbutsu( int in_reached_seat )
  {
    List<Pai2D> result = new List<Pai2D>();

    // Only the sideways tile of each open set is checked: it is marked if the set was called from
    // the reached seat, or if its own reach flag for that seat is set.
    foreach( var it in m_naki_set ){
      if( it == null ){
        continue;
      }

      // 暗槓
      if( it.m_naki_type == NORLATEC.NakiType.ANKAN ){
        continue;
      }

      int sideway_location = getSidewayLocation( it.m_naki_type, it.m_naki_dir );
      if( sideway_location == -1 ){
        continue;
      }
      Pai2D pai = it.m_pai[sideway_location];

      // 自他家
      if( it.m_nakare_seat == in_reached_seat ){
        ;   // pass
      }
      else if( !pai.Status.GetReachFlag( in_reached_seat ) ){
        continue;  // 横向1枚目の牌の流れた方向が立直者でなければ
      }

      // Marks are only ever set to true here, not cleared.
      pai.IsGenbutsu = true;
      result.Add( pai );
    }
    return result;
  }

  public int getSidewayLocation( NORLATEC.NakiType in_naki_type , NakihaiLocalLayout.NakiDir in_naki_dir ){
    // sideway naki paiの場所を求める
    // * 暗槓は該当座席なし
    int sideway_location = -1;
    // ANKAN alone gives -1. For KAMI the index is 3 for MINKAN and 2 otherwise; for TOI it is 2
    // for MINKAN and 1 otherwise; SHIMO and any other direction give 0.
    if (in_naki_type != NORLATEC.NakiType.ANKAN) {
      switch( in_naki_dir ){
      case NakihaiLocalLayout.NakiDir.KAMI:
        if( in_naki_type == NORLATEC.NakiType.MINKAN ){
          sideway_location = 3;
        }else{
          sideway_location = 2;
        }
        break;
      case NakihaiLocalLayout.NakiDir.TOI:
        if( in_naki_type == NORLATEC.NakiType.MINKAN ){
          sideway_location = 2;
        }else{
          sideway_location = 1;
        }
        break;
      case NakihaiLocalLayout.NakiDir.SHIMO:
        sideway_location = 0;
        break;
      default:
        sideway_location = 0;
        break;
      }
    }

    return sideway_location;
  }
  #endregion // プライベート関数

  #region コールバック
  #endregion
}
}
