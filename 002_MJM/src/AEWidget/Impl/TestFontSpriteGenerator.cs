/*
 * A SpriteBase component that makes a FontSpriteGenerator in Start and sets it up with red text, a
 * green shadow offset by 8 and the inspector's size, alignment and text. Each Generate call draws
 * it with the component's color, premultiplied by alpha, through the inner matrix, and OnDestroy
 * disposes it.
 */
using AE;


using UnityEngine;
using FontRender;

using AEWidget.Footage;
using DraveBex;

namespace AEWidget.Impl
{
	public class TestFontSpriteGenerator : SpriteBase
	{
		//フォントのマテリアル
		public Material mat;

		// フォントジェネレータ
		private FontSpriteGenerator font;

		//記録文字列
		[SerializeField]
		private string text = "";

		//フォントサイズ
		[SerializeField]
		private int fontSize = 8;

		//改行の有無
		[SerializeField]
		private bool withReturn = false;

		// 位置決め指定
		[SerializeField]
		private TextAlignment alignment = TextAlignment.Left;

		// 枠内のサイズ
		public override Vector2 contentSize
		{
			get
			{
				// The generator's measured bounds; Generate draws nothing while either dimension
				// is zero.
				return this.font.FontBounds;
			}
		}

		// デストラクタ
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if(this.font != null)
			{
				// Disposing the generator releases its font event subscription and its material
				// before the reference is dropped.
				this.font.Dispose();
				this.font = null;
			}
		}

		// 初期化
		void Start()
		{
			//生成対象を生成
			this.font = new FontSpriteGenerator();

			font.FontRenderStyle.FontColor 				= Color.red;                 //フォント独自の色
			font.FontRenderStyle.ShadowEnable           = true;                      //フォント影表示有無
			font.FontRenderStyle.ShadowColor            = Color.green;               //フォント影色
			font.FontRenderStyle.ShadowOffset           = Vector2.one * 8.0f;        //フォント影オフセット座標

			mat = font.FontRenderStyle.Font.material;
			
			// 生成する文字列の設定
			if(this.withReturn)
			{
				// A fixed multi-line sample that contains newlines and Japanese characters.
				this.font.Text = "abcd\nefg\nあいうえお";

			}
			else
			{
				this.font.Text = null;
				this.font.Text = this.text;
			}

			// フォントサイズの指定
			this.font.FontRenderStyle.FontSize = this.fontSize;

			// 指定位置寄り
			this.font.FontRenderStyle.Alignment = this.alignment;
		}

		// 描画
		public override void Generate(MeshGenerator gen)
		{
			if(!this.videoActive) return;                //ビデオ管理判定
			if(this.manager == null) return;             //マネージャー設定判定
			if(this.contentSize.x == 0) return;          //枠サイズ判定
			if(this.contentSize.y == 0) return;          //枠サイズ判定

			// The anchor point is updated from the generator's current anchor before the inner
			// matrix is rebuilt.
			this.anchorPoint = (Vector3)(this.font.Anchor);

			// Skips drawing when alpha is below one 8-bit step.
			if(this.color.a < (1.0f/255.0f)) return;

			Color drawColor = this.color;

			//Premultiple alpha
			drawColor.r *= drawColor.a;
			drawColor.g *= drawColor.a;
			drawColor.b *= drawColor.a;
			// With premultiplied color, setting alpha to zero makes the blend add the color
			// instead of covering what is behind it.
			if(this.blendAdd) {
				drawColor.a = 0;
			}

			// m_innerMatrix must be current before it is passed by ref to the generator.
			this.UpdateInnerMatrix();

			// 描画 内部では総文字列と文字列実寸を再計算しています
			font.Generate(ref m_innerMatrix , drawColor , gen);

		}

	}

}
