/*
 * Turns a text string into a list of per-glyph quad sprites and emits them through a MeshGenerator
 * with one shared material. FontSpriteBase takes its quad size, position and UVs from a Unity
 * CharacterInfo, or covers a whole frame from a bounds size. FontSpriteGeneratorBase holds the
 * text, the style and a dirty flag. Each Generate call first runs updateSprites, which measures
 * the text (or wraps it into a fixed box), rebuilds the sprite list through the overridable
 * generateInternalSprites, recomputes the anchor and clears the dirty flag. The generator listens
 * to Font.textureRebuilt so that a rebuilt glyph atlas forces regeneration, and Dispose must be
 * called to unsubscribe and destroy the material.
 */
namespace AEWidget.Footage
{
	using AE;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using FontRender;
	using UnityEngine;

	/// <summary>
	/// Declares the per-quad emission hook; FontSpriteBase.Generate calls it with the already
	/// multiplied color.
	/// </summary>
	internal abstract class AbstractFontSprite
	{
		/// この行列は任意。外から与えてよい。
		protected abstract void generateInternal(ref Matrix4x4 inMatrix,Color inColor,MeshGenerator inGen,Material inMat);
	}

	/// <summary>
	/// One quad per glyph, or one frame quad; it keeps geometry, UVs and its own tint, and
	/// Translate moves it to its place in the line.
	/// </summary>
	internal class FontSpriteBase : AbstractFontSprite
	{
		/// <summary>
		/// x and y are the quad's offset and z and w are its width and height; for minX=1, maxX=9,
		/// minY=-2, maxY=10 this is (1, -10, 8, 12).
		/// </summary>
		protected Vector4 dim;
		protected Vector2[] uv;
		protected Color color;

		public FontSpriteBase(CharacterInfo inCharacterInfo)
		{
			this.dim.x = inCharacterInfo.minX;
			// maxY is negated, so the glyph's top edge becomes the y offset, with y flipped
			// relative to the font's upward axis.
			this.dim.y = -inCharacterInfo.maxY;
			this.dim.z = inCharacterInfo.maxX - inCharacterInfo.minX;
			this.dim.w = inCharacterInfo.maxY - inCharacterInfo.minY;

			Vector2 uv_tl = inCharacterInfo.uvTopLeft;
			Vector2 uv_tr = inCharacterInfo.uvTopRight;
			Vector2 uv_bl = inCharacterInfo.uvBottomLeft;
			Vector2 uv_br = inCharacterInfo.uvBottomRight;

			// The UV order here is top-left, top-right, bottom-left, bottom-right.
			this.uv = new Vector2[]{ uv_tl, uv_tr, uv_bl, uv_br };

			this.color = Color.white;
		}

		public FontSpriteBase(CharacterInfo inCharacterInfo,Color inColor):this(inCharacterInfo)
		{
			this.color = inColor;
		}

		/// <summary>
		/// Builds a frame quad at the origin: dim.x and dim.y stay zero and only the size is set,
		/// with UVs spanning the full 0..1 range.
		/// </summary>
		public FontSpriteBase(Vector2 inBounds)
		{

			//１つの原点から場でX,Y方向の長さをもつ四角形を表示するという事は
			//幅W高さHは差分を与えていることになる
			this.dim.z = inBounds.x;	//幅W
			this.dim.w = inBounds.y;	//高さH

			Vector2 uv_tr = new Vector2(1,0);
			Vector2 uv_br = new Vector2(1,1);
			Vector2 uv_bl = new Vector2(0,0);
			Vector2 uv_tl = new Vector2(0,1);

			// The UV order here is top-right, bottom-right, bottom-left, top-left.
			this.uv = new Vector2[]{ uv_tr, uv_br, uv_bl, uv_tl };

			this.color = Color.magenta;		//枠の色
		}

		protected override void generateInternal(ref Matrix4x4 inMatrix,Color inColor,MeshGenerator inGen,Material inMat)
		{
		}

		/// <summary>
		/// Changes only the position (dim.x, dim.y); the size stays the same.
		/// </summary>
		public void Translate(Vector2 inOffset)
		{
			dim.x += inOffset.x;
			dim.y += inOffset.y;
		}

		/// <summary>
		/// Quads with zero width or zero height are skipped. Otherwise the sprite's own tint is
		/// multiplied component-wise by the caller's color, so a red glyph (1,0,0,1) drawn with
		/// (1,1,1,0.5) gives (1,0,0,0.5).
		/// </summary>
		public void Generate(ref Matrix4x4 inMatrix,Color inColor,MeshGenerator inGen,Material inMat=null)
		{
			if(dim.z==0 || dim.w==0) {
				return;
			}

			// 生成用カラーとフォントカラーを乗算する
			Color drawColor = (this.color) * (inColor);

			generateInternal(ref inMatrix, drawColor, inGen, inMat );
		}
	}

	/// <summary>
	/// Derived generators implement this to turn one string and style into positioned sprites.
	/// </summary>
	internal abstract class AbstractFontSpriteGenerator
	{
		protected abstract List<FontSpriteBase> generateInternalSprites(string inText,FontRenderStyle inFontRenderStyle,float inOffsetX,float inOffsetY);
	}

	/// <summary>
	/// Keeps text, style and the built sprites together, and rebuilds the sprites lazily only when
	/// the generator or its style is dirty.
	/// </summary>
	internal class FontSpriteGeneratorBase : AbstractFontSpriteGenerator, IDisposable
	{
		// 文字列
		protected string _text 						= string.Empty;  // 'Text Box to Display'
		// 文字描画枠
		protected Vector2 _bounds 					= Vector2.zero;  // 'Text Bounds'
		// 枠のセット判別
		protected bool isBoundsSetted 				= false;         // 'Bounds Setted'
		// 指定された描画枠
		protected Vector2 _settedBounds 			= Vector2.zero;  // 'Setted Bounds'
		// フォントの位置決め
		protected Vector2 _anchor 					= Vector2.zero;  // 'Anchor'
		// フォントスタイル
		protected FontRenderStyle _style;
		// 変更フラグ
		protected bool isDirty 						= false;
		// 破棄フラグ
		protected bool isDisposed 					= false;

		// 文字列からスプライトに変換したリスト
		protected List<FontSpriteBase> spriteList;

		protected bool useInAE						= false;
		/// <summary>
		/// Created in the constructor and destroyed in Dispose; its mainTexture is taken from the
		/// font on the first Generate call that has sprites.
		/// </summary>
		private Material material					= null;

		/// コンストラクタ
		/// 'Initialise
		public FontSpriteGeneratorBase()
		{
			//生成バッファを初期化する
			spriteList 			= new List<FontSpriteBase>();

			_bounds 			= Vector2.zero;

			// Fontスタイルの初期化
			_style 							= new FontRenderStyle();
			// Default style values. The (text, style) constructor replaces the whole style object,
			// so these defaults then do not apply.
			_style.FontSize 				= 1;						//フォントサイズ
			_style.FontColor 				= Color.white;				//フォント色
			_style.ShadowColor 				= Color.clear;				//影の色

			// フォントキャッシュが再構築された際のイベントコールバックの登録
			Font.textureRebuilt += RebuildCallback;


			//マテリアルを生成
			material = new Material(Shader.Find("AEWidget/Font"));
		}

		/// コンストラクタ
		public FontSpriteGeneratorBase(string text,FontRenderStyle fontRenderStyle):this()
		{
			// Whatever style the caller passes becomes the style this generator reads and marks
			// dirty.
			_style							= fontRenderStyle;
			_text 							= text;
			// Marks the generator dirty so that the first Generate builds the sprites.
			SetDirty();
		}

		/// コンストラクタ
		public FontSpriteGeneratorBase(string text,int fontSize):this()
		{
			this._style.FontSize			= fontSize;
			_text 							= text;
			SetDirty();
		}

		/// 文字列からスプライトを生成する。派生クラスで実装する
		protected override List<FontSpriteBase> generateInternalSprites(string inText,FontRenderStyle inFontRenderStyle,float inOffsetX,float inOffsetY)
		{
			// The base returns no sprites; derived classes override this, for example with
			// GenerateInternalSpritesALine.
			return null;
		}

		/// デストラクタ
		/// Removed resources and requirements
		public void Dispose()
		{
			// Repeated Dispose calls do nothing after the first.
			if(isDisposed) return;
			isDisposed = true;

			// フォントの再構成時に呼ばれるコールバックの削除
			Font.textureRebuilt -= RebuildCallback;

			spriteList.Clear();
			spriteList = null;

			// Destroys the material that this instance created in its constructor.
			UnityEngine.Object.Destroy( material );
		}

		/// 強制アップデートするか否か
		public void SetDirty(bool inValue = true)
		{
			// Sets the style's flag as well, so passing false clears both sources that IsNeedCalc
			// checks.
			this.isDirty 					= inValue;
			this._style.SetDirty(inValue);
		}

		// 強制アップデートするか
		public bool IsNeedCalc()
		{
			// True when either this generator or its style reports a change.
			return this.isDirty || this._style.IsDirty;
		}

		// フォントキャッシュが再構築された際のイベントコールバック
		private void RebuildCallback(Font font)
		{
			// 再構成されたフォントアセットが描画対象と同一であれば、強制アップデートフラグを立てる
			if(font == this._style.Font) {
				// A rebuilt atlas changes glyph UVs, so the sprites are rebuilt right away rather
				// than waiting for the next Generate.
				this.SetDirty(true);
				this.updateSprites();
			}
		}

		/// when 描画の呼び出し
		public void Generate(ref Matrix4x4 inMatrix,Color inColor,MeshGenerator inGen)
		{
			// Rebuilds the sprite list only if something is dirty.
			this.updateSprites();

			if (this.spriteList.Count == 0) {
				return;
			}

			// The font's atlas texture is copied once; later draws keep that texture.
			if(material.mainTexture == null) {
				material.mainTexture			= this._style.Font.material.mainTexture;
			}

			// Every sprite is drawn with the same matrix, color and material.
			for(int i=0;i<this.spriteList.Count;++i) {
				this.spriteList[i].Generate(ref inMatrix, inColor, inGen, material );
			}
		}

		/// 文字列位置決め
		protected void calcAnchor(TextAlignment inAlignment) {
			// The anchor y is always ceil(FontSize). For Center with bounds.x = 101 and FontSize =
			// 24.5, the anchor is (ceil(50.5), ceil(24.5)) = (51, 25).
			float overhangX = 0.0f;
			float overhangTop = _style.FontSize;

			switch(inAlignment) {
				case TextAlignment.Right:
					{
						this._anchor = new Vector2(Mathf.Ceil(this._bounds.x - overhangX), Mathf.Ceil(overhangTop));
					}
					break;
				case TextAlignment.Center:
					{
						this._anchor = new Vector2(Mathf.Ceil(this._bounds.x * 0.5f - overhangX), Mathf.Ceil(overhangTop));
					}
					break;
				default:
					{
						this._anchor = new Vector2(0.0f, Mathf.Ceil(overhangTop));
					}
					break;
			}
		}

		// 文字列からジオメトリを作成
		protected virtual void calcBounds(string inText) {
			// 強制アップデートフラグをチェック
			if(IsNeedCalc() != true) {
				return;
			}

			// ジオメトリを作成
			if(isBoundsSetted) {
				// A fixed box size, when one has been set, takes priority over measuring.
				this._bounds = _settedBounds;
			} else {
				// Otherwise the bounds are measured from the text in the current style.
				this._bounds = FontUtil.FontBoundingBox( inText , _style ); 
			}
		}

		// 文字列からスプライトを作成
		private void updateSprites()
		{
			// 強制アップデートフラグをチェック
			if(IsNeedCalc() != true) {
				// Nothing has changed since the last build, so the existing sprites are kept.
				return;
			}

			// 文字列が無効
			if(string.IsNullOrEmpty(this._text)) {
				// Empty or null text resets the bounds to zero before the chosen draw path runs.
				this._bounds = Vector2.zero;
			}

			// 文字列を設定
			if(isBoundsSetted) {
				// The fixed-box path wraps the text to the box width before building sprites.
				DrawStringInBox(this._text);
			} else {
				//文字列の範囲の高さと幅を取得
				calcBounds(this._text);

				// The bounds must be measured before calcAnchor below reads _bounds.x.
				DrawString(this._text);
			}

			// 新規アンカーと新規Textboxのデータを保存
			calcAnchor(this._style.Alignment);

			// 強制アップデートフラグを無効にする
			SetDirty(false);
		}

		// 文字列を作成する
		private void DrawString(string inText) {
			// 過去のスプライトを削除
			spriteList.Clear();

			// The sprite list is replaced with a fresh build starting at offset (0,0).
			spriteList.AddRange( generateInternalSprites(inText,_style,0,0) );           
		}

		// 指定枠内に文字列を作成する
		private void DrawStringInBox(string text) {
			
			// 文字列の順序とスペースのチェック
			string boundsCheck = text;

			// 文字列の生成
			List<StringBuilder> strList = new List<StringBuilder>();
			// Greedy wrap. Characters are appended one at a time and the line is measured after
			// each; when the width passes the box width, the last character moves to a new line.
			// With a box of 100 and glyphs 40 wide, "abc" becomes "ab\n" followed by "c".
			StringBuilder strBuilder 		= new StringBuilder();
			strList.Add(strBuilder);

			// 指定枠内の文字列作成
			for (int i = 0; i < boundsCheck.Length; i++) {
				strBuilder.Append(boundsCheck[i]);
				// The whole current line is measured again after every character.
				Vector2 tmpSize = FontUtil.FontBoundingBox( strBuilder.ToString () , _style );
				if( tmpSize.x > _settedBounds.x ) {
					// The line ends with a newline instead of the character that made it overflow.
					strBuilder.Remove(strBuilder.Length - 1, 1);
					strBuilder.Append("\n");
					strBuilder 			= new StringBuilder();
					strList.Add(strBuilder);
					// The overflowing character starts the next line.
					strBuilder.Append(boundsCheck[i]);
				}
			}

			// The lines already end in "\n", so joining them directly yields the wrapped text.
			StringBuilder t = new StringBuilder();
			foreach( StringBuilder st in strList )
			{
				t.Append( st.ToString () );
			}

			// 文字列描画
			DrawString(t.ToString ());
		}


		/// <summary>
		/// 一行分の文字列からスプライト配列を生成する
		/// </summary>
		protected List<FontSpriteBase> GenerateInternalSpritesALine(Vector2 offset,string inText,FontRenderStyle inFontRenderStyle)
		{
			// Lays out one line left to right from offset, adding a shadow sprite before each
			// glyph when shadows are enabled.
			List<FontSpriteBase> sprites = new List<FontSpriteBase>();

			var _font = inFontRenderStyle.Font;

			// Extra spacing added after each glyph's advance.
			float letterSpace = FontUtil.calcLetterSpace(inFontRenderStyle);

			// Requests the glyphs at AmpedFontSize so GetCharacterInfo can find them; this request
			// can rebuild the font atlas.
			_font.RequestCharactersInTexture( inText , inFontRenderStyle.AmpedFontSize , inFontRenderStyle.FontStyle );

			bool IsShowFontShadow = inFontRenderStyle.ShadowEnable;

			for(int i=0;i< inText.Length;++i) {

				char x = inText [i];

				CharacterInfo inCharacterInfo;
				// Characters the font cannot supply are skipped and do not move the pen.
				if(_font.GetCharacterInfo( x , out inCharacterInfo , inFontRenderStyle.AmpedFontSize, inFontRenderStyle.FontStyle )) {
				
					// The shadow is added first, so it comes before its glyph in the list and is
					// emitted first.
					if (IsShowFontShadow) {
						//フォントシャドウ表示
						var fontSpriteShadow = new FontSprite(inCharacterInfo, inFontRenderStyle.ShadowColor);

						// The shadow sits at the pen position plus ShadowOffset.
						fontSpriteShadow.Translate(offset + inFontRenderStyle.ShadowOffset);
						sprites.Add( fontSpriteShadow );
					}

					//フォント本体の表示
					var fontSprite = new FontSprite(inCharacterInfo, inFontRenderStyle.FontColor);

					fontSprite.Translate( offset );
					sprites.Add( fontSprite );

					// offset is a copied Vector2, so only the local pen moves; with advance 20 and
					// letterSpace 2, the next glyph starts 22 to the right.
					offset.x += inCharacterInfo.advance + letterSpace;   //spaceを送る
				}
			}

			return sprites;
		}
	}

}
