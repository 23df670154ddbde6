/*
 * Collects textured quads looked up by name in a SpriteDB and emits them into a MeshGenerator with
 * one shared matrix and color. The SpriteDB is either borrowed or built here from a composition;
 * only a self-built one is disposed. contentSize holds the size of the most recently added sprite,
 * not the union of all of them.
 */
namespace AEWidget.Impl {
	using System;
	using UnityEngine;
	using System.Collections.Generic;
	using AE;
	using DraveBex.SpriteDB;


	internal class AdHocSpriteRenderer : IDisposable {
		protected SpriteDB spriteDB;
		/// <summary>
		/// True only for the composition constructor; decides whether Dispose releases the
		/// SpriteDB.
		/// </summary>
		bool manageResourceSelf;
		
		public Vector2 contentSize;

		/// <summary>
		/// Makes repeated Dispose calls no-ops.
		/// </summary>
		bool isDiposed;
		
		protected List<Sprite> sprites = new List<Sprite>();
		
		public AdHocSpriteRenderer (SpriteDB spriteDB) {
			this.spriteDB = spriteDB;
		}
		public AdHocSpriteRenderer (IComposition comp) {
			spriteDB = new SpriteDB(comp);
			manageResourceSelf = true;
		}
		
		public void Dispose () {
			if (isDiposed) return;
			if (manageResourceSelf) spriteDB.Dispose ();
			sprites.Clear ();
			isDiposed = true;
		}
		
		/// <summary>
		/// A name with no texture is skipped silently, and contentSize keeps its previous value.
		/// </summary>
		public virtual void AddSprite (string name) {
			var tex = spriteDB.GetClipTexture(name);
			if (tex != null) {
				sprites.Add (new Sprite (tex));
				contentSize = new Vector2 (tex.Width, tex.Height);
			}
		}
		
		public virtual void AddSprite (string name, Vector2 position) {
			var tex = spriteDB.GetClipTexture(name);
			if (tex != null) {
				sprites.Add (new Sprite (tex, position));
				contentSize = new Vector2 (tex.Width, tex.Height);
			}
		}

		public virtual void Clear () {
			sprites.Clear ();
			contentSize = Vector2.zero;
		}
		
		/// <summary>
		/// Emits nothing without a SpriteDB or sprites; every sprite draws with the SpriteDB's
		/// material.
		/// </summary>
		public void GenerateSprite (MeshGenerator gen, ref Matrix4x4 matrix, ref Color color) {
			if (this.spriteDB == null) return;
			if (sprites.Count <= 0) return;
			
			for (int i = 0; i < sprites.Count; i++) {
				sprites[i].Generate (ref matrix, ref color, gen, spriteDB.Material);
			}
		}
		
		/// <summary>
		/// Snapshots a clip's size and UV corners at construction; position offsets the quad inside
		/// the matrix space.
		/// </summary>
		protected class Sprite {
			float width = 1;
			float height = 1;
			Vector2 uv0 = Vector2.zero;
			Vector2 uv1 = Vector2.one;
			Vector2 position = Vector2.zero;
			
			public Sprite (ClipTexture clipTexture) {
				this.width = clipTexture.Width;
				this.height = clipTexture.Height;
				uv0 = clipTexture.UV0;
				uv1 = clipTexture.UV1;
			}
			
			public Sprite (ClipTexture clipTexture, Vector2 position) : this(clipTexture) {
				this.position = position;
			}
			
			public void Generate (ref Matrix4x4 matrix, ref Color color, MeshGenerator gen, Material mat = null) {
				gen.AddSprite (ref matrix, position.x, position.y, width, height, color, uv0.x, uv0.y, uv1.x, uv1.y, mat);
			}
		}
	}
}
