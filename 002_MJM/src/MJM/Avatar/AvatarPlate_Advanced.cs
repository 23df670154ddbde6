/*
 * Builds an avatar plate that carries a separate league plate player alongside the base player,
 * plus tournament rank and chip display layers on the base player. setLeagueDataPlate picks one of
 * four league compositions from the league state, snaps it to the base player's LEAGUE_PLATE__POS
 * layer, and fills in its grade image and rank text. The Priority and Visible overrides pass each
 * new value on to the league plate, so both move together. The league plate is disposed whenever
 * it is replaced and in Dispose. The chip methods show or hide text layers on the base player by
 * the sign of the chip counts.
 */
using UnityEngine;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;

namespace MJM.Avatar{
  public class AvatarPlate_Advanced : AvatarPlate {

    /// <summary>
    /// League plate player owned by this instance; it is null until league data with a known grade
    /// has been applied.
    /// </summary>
    AEPlayer m_league_plate = null;

    public AvatarPlate_Advanced( string name, AEScreens aeScreen = AEScreens.User ) : base( name, aeScreen ) {}

    /// <summary>
    /// Any previous plate is disposed first, so null data or an Unknown grade leaves no league
    /// plate at all.
    /// </summary>
    public void setLeagueDataPlate( PlayerLeagueData in_league_data, bool in_base_hide_flag )
    {
      if( m_league_plate != null ){  m_league_plate.Dispose(); m_league_plate = null;  }

      // Stays true unless the hide flag selects the white plate; in that case the rank text layer
      // is left as the composition has it.
      bool m_tmp_flag = true;

      if( in_league_data != null )
      {
        if (in_league_data.Grade == LeagueGrade.Unknown) {
          m_league_plate = null;
          return;
        }
        // The hide flag takes precedence over promotion and demotion. Otherwise promotion gives
        // red, demotion gives blue, and neither gives green. Promotion is checked before demotion,
        // so it wins if both are set.
        if (in_base_hide_flag) {
          m_league_plate = AEItemCreator.CreateAEPlayar( FileSets.CMN.AVATAR.CompList.LEAGUE_WHITE, AEScreens.User );
          m_tmp_flag = false;
        } else if(in_league_data.Promotion) {
          m_league_plate = AEItemCreator.CreateAEPlayar( FileSets.CMN.AVATAR.CompList.LEAGUE_RED, AEScreens.User );
        } else if (in_league_data.Demotion) {
          m_league_plate = AEItemCreator.CreateAEPlayar( FileSets.CMN.AVATAR.CompList.LEAGUE_BLUE, AEScreens.User );
        } else {
          m_league_plate = AEItemCreator.CreateAEPlayar( FileSets.CMN.AVATAR.CompList.LEAGUE_GREEN, AEScreens.User );
        }

        // Attaches the new plate to the base player's position layer, loops it, and copies the
        // base priority so both draw at the same level.
        AEFunctions.SnapToAELayerPermanent( aePlayer, "LEAGUE_PLATE__POS", m_league_plate);
        m_league_plate.wrapMode = AEU.WrapMode.Loop;
        m_league_plate.priority = aePlayer.priority;

        Texture tmp_texture = LeagueUtil.GetLeagueGradeTexture( in_league_data.Grade );
        // The grade image is applied only when a texture is found; otherwise the layer keeps its
        // composition content.
        if( tmp_texture != null ){
          m_league_plate.OverrideLayer( "LEAGUE__POS" , tmp_texture);
          AE.ILayer ly = AEFunctions.FindLayer( m_league_plate , "LEAGUE__POS" );
          ly.videoActive = true;
        }

        if( m_tmp_flag ){
          var _txt = m_league_plate.FindTextLayer("JUNNI__TEXT");
          // A null Rank shows "---"; a Rank of 3 shows "3位".
          if( in_league_data.Rank == null ){
            _txt.Text = "---";
          }
          else{
            _txt.Text = in_league_data.Rank + "位";
          }
          _txt.Layer.videoActive = true;
        }

      }
    }


    //コンプを上書きして、ランク表示を更新します
    //ライトのオンオフを行います
    public void setTournamentRankPlate( int in_rank ,  bool in_is_light_on )
    {
      //ランキングのライトのオンオフを見て設定します 
      var _JYUN_I_Layer = this.FindLayerByName( "TOUR_JUNI" );
      // The TOUR_JUNI group is always shown when it exists, while its TOP child follows
      // in_is_light_on.
      if( _JYUN_I_Layer != null )
      {
        _JYUN_I_Layer.videoActive = true;
        var _Top_Layer = _JYUN_I_Layer.FindLayerByName("TOP");
        if( _Top_Layer != null  ){
          _Top_Layer.videoActive = in_is_light_on;
        }
      }

      // For example, in_rank 12 writes "12位".
      AEWidget.Footage.FontFootage  foot_f = this.FindTextLayer("JUNI__TEXT");
      if( foot_f != null ){
        foot_f.Text = in_rank.ToString() + "位";
      }
    }

    public void ChipPlateVisible(bool windowActive, bool  defTextActive, bool  chipAddActive)
    {
      //windowのオンオフを見て設定します 
      var _Window_Layer = this.FindLayerByName( "CHIP_WIN" );
      // Layers missing from the composition are skipped. CHIP_ADD and the sub text layers change
      // only when CHIP_WIN exists, and DEF_SITA__TEXT is then always hidden. DEF__TEXT follows
      // defTextActive either way.
      if( _Window_Layer != null )
      {
        _Window_Layer.videoActive = windowActive;

        var _ChipAdd_Layer = _Window_Layer.FindLayerByName("CHIP_ADD");
        if( _ChipAdd_Layer != null  ){
          _ChipAdd_Layer.videoActive = chipAddActive;
        }

        AEWidget.Footage.FontFootage footer = this.FindTextLayer("PLS_SITA__TEXT");
        if( footer != null ){
          footer.Layer.videoActive = chipAddActive;
        }
        footer = this.FindTextLayer("MNS_SITA__TEXT");
        if( footer != null ){
          footer.Layer.videoActive = chipAddActive;
        }
        footer = this.FindTextLayer("DEF_SITA__TEXT");
        if( footer != null ){
          footer.Layer.videoActive = false;
        }
      }

      AEWidget.Footage.FontFootage  foot_f = this.FindTextLayer("DEF__TEXT");
      if( foot_f != null ){
        foot_f.Layer.videoActive = defTextActive;
      }
    }

    public void setChipPlate( int afterChipNum, int addChipNum, bool isSitaActive = false)
    {
      AEWidget.Footage.FontFootage footer;

      // Of the three DEF layers found, only one is shown, chosen by the sign of afterChipNum: 0
      // shows DEF__TEXT, a positive value shows DEF_PLS__TEXT, and a negative value shows
      // DEF_MNS__TEXT. For 5, only "+5" is visible. All three texts are written even when hidden.
      footer = this.FindTextLayer("DEF__TEXT");
      if( footer != null ){
        footer.Layer.videoActive = afterChipNum == 0;
        footer.Text = afterChipNum.ToString();
      }
      footer = this.FindTextLayer("DEF_PLS__TEXT");
      if( footer != null ){
        footer.Layer.videoActive = afterChipNum > 0;
        footer.Text = string.Format("+{0}",afterChipNum.ToString());
      }
      footer = this.FindTextLayer("DEF_MNS__TEXT");
      if( footer != null ){
        footer.Layer.videoActive = afterChipNum < 0;
        footer.Text = afterChipNum.ToString();
      }

      // With isSitaActive false, both sub layers are hidden. With it true, addChipNum -3 shows
      // only MNS_SITA__TEXT reading "-3", and 0 shows neither.
      footer = this.FindTextLayer("PLS_SITA__TEXT");
      if( footer != null ){
   if (isSitaActive) {
     footer.Layer.videoActive = addChipNum > 0;
     footer.Text = string.Format("+{0}", addChipNum.ToString());
   } else {
     footer.Layer.videoActive = false;
   }
      }
      footer = this.FindTextLayer("MNS_SITA__TEXT");
      if( footer != null ){
   if (isSitaActive) {
     footer.Layer.videoActive = addChipNum < 0;
     footer.Text = addChipNum.ToString();
   } else {
     footer.Layer.videoActive = false;
   }
      }
    }

    public override int Priority{
      get{ return base.Priority; }
      // The getter reads only the base player; the setter also updates the league plate.
      set{ base.Priority = value;  LeaguePlatePriority = value; }
    }

    public int LeaguePlatePriority {
      // Returns 0 and ignores writes when no league plate exists.
      get {                                                              
        if( m_league_plate != null )
          return m_league_plate.priority;
        return 0;
      }
      set {
        if( m_league_plate != null )
          m_league_plate.priority = value;
      }
    }
    public override bool Visible {
      get { return base.Visible; }
      // The getter reads only the base player; the setter also shows or hides the league plate.
      set { base.Visible = value; LeaguePlateVisible = value; }
    }

    public bool LeaguePlateVisible {
      // Returns false and ignores writes when no league plate exists.
      get {
        if( m_league_plate != null )
          return m_league_plate.videoActive;
        return false;
      }
      set {
        if( m_league_plate != null )
          m_league_plate.videoActive = value;
      }
    }

    public override void Dispose ()
    {
      base.Dispose();
      // The plate is cleared after disposal, so a second Dispose skips it.
      if( m_league_plate != null ){    m_league_plate.Dispose();   m_league_plate = null;  }
    }
  }
}
