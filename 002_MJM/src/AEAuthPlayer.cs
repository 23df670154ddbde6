/*
 * Unity component that plays a composition loaded from an assigned asset set, on top of the shared
 * player base. Assigning fileAssets disposes the current composition and asset set, stores the new
 * set, and at once builds the composition named by compName. Destroying or resetting the component
 * disposes both. compName must be set before fileAssets for a new name to be used.
 */
#pragma warning disable 0067

using UnityEngine;
using AEU = DraveBex;

[AddComponentMenu( "AEAuth/AEAuth Player" )]
////////////////////////////////////////////////////////////////////////////////
//! AEAuthPlayer
////////////////////////////////////////////////////////////////////////////////
public class AEAuthPlayer : AEU.PlayerBase {
  //==============================================================================
  //! Construnctor/Destructor			初期化
  //==============================================================================
  public		AEAuthPlayer() {
    __reset_internal();
  }

  /// <summary>
  /// Serialized so the asset set is saved with the component even though the field is private.
  /// </summary>
  [SerializeField] private AEAuthFileSet m_assets;

  public AEAuthFileSet fileAssets {
    get {
      return m_assets;
    }
    set {
      __dispose();
      m_assets = value;
      // LoadComposition yields null when the new set is null.
      composition = LoadComposition();
    }
  }

  [SerializeField] private string m_compName;

  public string compName {
    get {
      return m_compName;
    }
    set {
      // Only stores the name; the loaded composition changes at the next LoadComposition call.
      m_compName = value;
    }
  }

  //==============================================================================
  //! BASE			AEComposition生成
  //==============================================================================
  protected override AE.IComposition LoadComposition() {
    AE.IComposition ret = null;

    if( m_assets != null ) {
      ret = m_assets.NewComposition( m_compName );
    }

    return ret;
  }

  //==============================================================================
  //! INTERNAL			デストラクタ共通処理
  //==============================================================================
  private void __dispose() {
    // The composition is disposed first, then the asset set it was created from, and both
    // references are cleared.
    if( composition != null ) { composition.Dispose(); composition = null; }
    if( m_assets != null ) { m_assets.Dispose(); m_assets = null; }
  }
  //==============================================================================
  //! INTERNAL			初期化共通処理
  //==============================================================================
  private void __reset_internal() {
    m_compName          = null;
  }

  //==============================================================================
  //! BASE			デストラクタ
  //==============================================================================
  protected override void OnDestroy() {
    __dispose();

    base.OnDestroy();
  }

  //==============================================================================
  //! BASE			コンポーネントの初期化
  //==============================================================================
  public override void Reset() {
    // Disposing before clearing the name and calling the base reset leaves no loaded composition
    // behind the restored defaults.
    __dispose();
    __reset_internal();

    base.Reset();
  }
};
