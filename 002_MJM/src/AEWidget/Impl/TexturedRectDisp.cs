/*
 * Draws a resizable nine-slice rectangle from one texture, cut into a 3x3 grid of chips. The
 * corners stay ChipSize square, while edges and center are stretched through scale so the grid
 * spans Width by Height. Assigning Skin sets the texture and derives ChipSize from the texture
 * height, and ChipSize rebuilds the grid and reapplies both dimensions. Awake creates the material
 * and the grid before anything is sized, and OnDestroy releases the material.
 */
namespace AEWidget.Impl {
	using System;
	using UnityEngine;
	using AE;

	public class TexturedRectDisp : SpriteRenderer {
		float _width;
		float _height;
		Material material;

		/// <summary>
		/// Fraction of the texture, in UV, taken by each border; 0.375 leaves the middle 0.25 band
		/// for the stretched parts.
		/// </summary>
		public float ChipBias = 0.375f;
		float _chipSize = 10;
		/// <summary>
		/// Indexed [row, column]; row 0 sits at y = 0 and samples the top of the texture.
		/// </summary>
		Sprite[,] elements = new Sprite[3, 3];


		public TexturedRectDisp () {
		}

		public override Vector2 contentSize { get {return new Vector2(Width, Height);}}
		public float ChipSize	 {
			get { return _chipSize; }
			set { 
				_chipSize = value;
				// A fresh grid resets positions and scales, so Width and Height are reassigned to
				// re-stretch it at the new chip size.
				elements = new Sprite[3,3];
				SpriteInit();
				Width = Width;
				Height = Height;
			}
		}

		public float Width {
			get { return _width; }
			set {
				_width = value; 
				SetWidth (_width);
			}
		}
		public float Height {
			get { return _height; }
			set { 
				_height = value; 
				SetHeight (_height);
			}
		}
		public Texture Skin {
			set { 
				material.mainTexture = value; 
				// For a 64-pixel-high texture: 64 * 0.375 = 24, truncated by the cast.
				ChipSize = (int)(value.height * ChipBias);
			}
		}

		protected override void RenderSprite (Matrix4x4 matrix, Color color, MeshGenerator gen) {
			if(elements.Length == 0) return;
			for(int y=0;y<elements.GetLength(0);y++)
				for(int x=0;x<elements.GetLength(1);x++)
					elements[y,x].Generate(matrix, color, gen, material);
		}

		/// <summary>
		/// Texture v runs bottom to top while rows run downward in y, so the top row samples v from
		/// 1 - ChipBias to 1. Each chip starts ChipSize square at multiples of ChipSize.
		/// </summary>
		void SpriteInit () {
			Sprite element;

			//--- top ---
			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (0, 1-ChipBias);
			element.uv1 = new Vector2 (ChipBias, 1);
			element.position = new Vector3 (0, 0, 0);
			elements[0,0] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (ChipBias, 1-ChipBias);
			element.uv1 = new Vector2 (1-ChipBias, 1);
			element.position = new Vector3 (ChipSize, 0, 0);
			elements[0,1] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (1-ChipBias, 1-ChipBias);
			element.uv1 = new Vector2 (1, 1);
			element.position = new Vector3 (ChipSize*2, 0, 0);
			elements[0,2] = element;

			//--- middle ---
			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (0, ChipBias);
			element.uv1 = new Vector2 (ChipBias, 1-ChipBias);
			element.position = new Vector3 (0, ChipSize, 0);
			elements[1,0] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (ChipBias, ChipBias);
			element.uv1 = new Vector2 (1-ChipBias, 1-ChipBias);
			element.position = new Vector3 (ChipSize, ChipSize, 0);
			elements[1,1] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (1-ChipBias, ChipBias);
			element.uv1 = new Vector2 (1, 1-ChipBias);
			element.position = new Vector3 (ChipSize*2, ChipSize, 0);
			elements[1,2] = element;

			//--- bottom ---
			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (0, 0);
			element.uv1 = new Vector2 (ChipBias, ChipBias);
			element.position = new Vector3 (0, ChipSize*2, 0);
			elements[2,0] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (ChipBias, 0);
			element.uv1 = new Vector2 (1-ChipBias, ChipBias);
			element.position = new Vector3 (ChipSize, ChipSize*2, 0);
			elements[2,1] = element;

			element = new Sprite (ChipSize, ChipSize);
			element.uv0 = new Vector2 (1-ChipBias, 0);
			element.uv1 = new Vector2 (1, ChipBias);
			element.position = new Vector3 (ChipSize*2, ChipSize*2, 0);
			elements[2,2] = element;
		}

		/// <summary>
		/// Moves the right column to the far edge and stretches the middle column across the gap.
		/// For width 100 and chip 24: right x = 76, left edge end = 24, span 52, scale 52 / 24 ≈
		/// 2.17. Below 2 * ChipSize the span and scale go negative.
		/// </summary>
		void SetWidth (float width) {

			//--- top ---
			elements[0,2].position.x = width - ChipSize;
			var rightTopX = elements[0,2].position.x;
			var leftTopX = elements[0,0].position.x + elements[0,0].width;

			var middleTopWidth = rightTopX - leftTopX;
			var middleTopIteration = ( middleTopWidth / elements[0,1].width );
			elements[0,1].scale.x = middleTopIteration;

			//--- middle ---
			elements[1,2].position.x = width - ChipSize;
			elements[1,1].scale.x = middleTopIteration;

			//--- bottom
			elements[2,2].position.x = width - ChipSize;
			elements[2,1].scale.x = middleTopIteration;
		}
		/// <summary>
		/// The vertical counterpart; the scale measured on the left column is applied to all three
		/// middle-row cells.
		/// </summary>
		void SetHeight (float height) {

			//--- left ---
			elements[2,0].position.y = height - ChipSize;
			var leftBottomY = elements[2,0].position.y;
			var leftTopY = elements[0,0].position.y + elements[0,0].height;

			var leftMiddleHeight = leftBottomY - leftTopY;
			var leftMiddleIterationY = leftMiddleHeight / elements[1,0].height;
			elements[1,0].scale.y = leftMiddleIterationY;

			//--- middle ---
			elements[2,1].position.y = height - ChipSize;
			elements[1,1].scale.y = leftMiddleIterationY;

			//--- right ---
			elements[2,2].position.y = height - ChipSize;
			elements[1,2].scale.y = leftMiddleIterationY;
		}
		/// <summary>
		/// The material must exist before base Awake and before any Skin assignment writes to it.
		/// </summary>
		protected override void Awake () {
			material = new Material(Shader.Find("AEWidget/Transparent2D"));
			SpriteInit();
			base.Awake();
		}
		/// <summary>
		/// The material is created here, not by the base, so it is destroyed here.
		/// </summary>
		protected override void OnDestroy () {
			elements = null;
			base.OnDestroy();
			UnityEngine.Object.Destroy (material);
		}
	}
}
