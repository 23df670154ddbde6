/*
 * Sprite component that emits one textured quad into a mesh generator, using the size, UVs and
 * material set in the inspector. Generate reads the inherited color, blend flag, manager and inner
 * matrix, prepares a premultiplied color, and hands the quad to gen.AddSprite. The defaults are a
 * 64x64 quad covering the full texture.
 */
#pragma warning disable 0067

using UnityEngine;
using AEU = DraveBex;

[AddComponentMenu( "AEAuth/AEAuth Sprite" )]
////////////////////////////////////////////////////////////////////////////////
//! AEAuthSprite			スプライトレンダラー
////////////////////////////////////////////////////////////////////////////////
public class AEAuthSprite : AEU.SpriteBase {
  //==============================================================================
  // INSPECTOR PARAMETERS
  //==============================================================================
  public Material 			material;

  public int					width;
  public int					height;

  /// <summary>
  /// Default corners are top-left, top-right, bottom-left and bottom-right, and AddSprite receives
  /// them in this order.
  /// </summary>
  public Vector2 uv0;
  public Vector2 uv1;
  public Vector2 uv2;
  public Vector2 uv3;

  //==============================================================================
  //! Construnctor/Destructor			初期化
  //==============================================================================
  public AEAuthSprite() {
    __reset_internal();
  }

  //==============================================================================
  // CONTENT SIZE PROPERTY
  //==============================================================================
  public override Vector2   contentSize { get { return new Vector2( width, height ); } }

  //==============================================================================
  //! INTERNAL			初期化共通処理
  //==============================================================================
  private void __reset_internal() {
    material					= null;

    width						= 64;
    height						= 64;

    uv0 = new Vector2( 0, 1 );
    uv1 = new Vector2( 1, 1 );
    uv2 = new Vector2( 0, 0 );
    uv3 = new Vector2( 1, 0 );
  }

  //==============================================================================
  //! BASE			コンポーネントの初期化
  //==============================================================================
  public override void Reset() {
    // The base reset runs first so these defaults are the last values written.
    base.Reset();
    __reset_internal();
  }

  //==============================================================================
  // Generate
  //==============================================================================
  public override void Generate( AE.MeshGenerator gen ) {
    AEU.SpriteManager	spriteManager	= manager;
    if( !spriteManager ) return;

    // Nothing is emitted without a manager, for a zero or negative size, or when alpha is below
    // 1/255 and would round to zero in 8-bit color.
    if( width < 1 || height < 1 ) return;
    Color	color = this.color;
    if( color.a < 1.0f / 255 ) return;
    // Premultiplies RGB by alpha: (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5). Under a
    // one/one-minus-source-alpha blend, the zero alpha set for blendAdd leaves the destination
    // unscaled, so the color is added.
    color.r *= color.a;
    color.g *= color.a;
    color.b *= color.a;
    if( blendAdd ) color.a = 0;

    // Refreshes m_innerMatrix before it is passed by ref as the quad's transform.
    UpdateInnerMatrix();
    gen.AddSprite( ref m_innerMatrix, 0, 0, width, height, color, new Vector2[]{ uv0,uv1,uv2,uv3 }, material );
  }
};
