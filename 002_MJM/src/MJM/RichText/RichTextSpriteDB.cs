/*
 * Holds the textures used for icons and tiles in rich text. RichTextSpriteParam pairs a clip
 * texture with a material and an optional scaled copy. RichTextSpriteDB maps part names to these
 * params. PaiIconPartsDB_Spawner fills a DB asynchronously from the tile sprite sheet. Layout
 * reads sizes through ScaledClipTexture and drawing uses the same texture, so measurement and
 * rendering agree.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AE;
using DraveBex;
using AEWidget;
using DraveBex.SpriteDB;
using ClipTexture = AEWidget.ClipTexture;
using FontRender;

namespace MJM.RichText
{
	/// <summary>
	/// Owns both the clip texture it is given and any scaled copy it creates; Dispose releases
	/// both.
	/// </summary>
	public class RichTextSpriteParam : System.IDisposable
	{
		private ClipTexture m_clip_texture;
		private Material m_material;

		private Vector2 m_scale;
		private ClipTexture m_scaled_clip_texture;

		public RichTextSpriteParam(ClipTexture in_clip_texture, Material in_material, Vector2 in_scale) {
			m_clip_texture = in_clip_texture;
			m_material = in_material;
			m_scale = in_scale;

			// The scaled copy shares the texture and UVs, but its size is rounded up: a width of
			// 45 at scale 0.5 gives 23.
			if (m_scale != Vector2.one) {
				m_scaled_clip_texture = new ClipTexture(
					m_clip_texture.Name,
					m_clip_texture.Texture,
					Mathf.CeilToInt(m_clip_texture.Width * m_scale.x),
					Mathf.CeilToInt(m_clip_texture.Height * m_scale.y),
					m_clip_texture.UV0,
					m_clip_texture.UV1
					);
			}
		}

		public ClipTexture ClipTexture {
			get { return m_clip_texture; }
		}

		public Material Material {
			get { return m_material; }
		}

		public Vector2 Scale {
			get { return m_scale; }
		}

		/// <summary>
		/// Falls back to the original texture when the scale is one.
		/// </summary>
		public ClipTexture ScaledClipTexture {
			get {
				if (m_scaled_clip_texture == null) {
					return m_clip_texture;
				}

				// Scaled only.
				return m_scaled_clip_texture;
			}
		}

		/// <summary>
		/// Also disposes the clip texture that was passed in, so that texture belongs to this param
		/// once handed over.
		/// </summary>
		public void Dispose() {
			if (m_scaled_clip_texture != null) {
				m_scaled_clip_texture.Dispose();
				m_scaled_clip_texture = null;
			}

			if (m_clip_texture != null) {
				m_clip_texture.Dispose();
				m_clip_texture = null;
			}

			m_material = null;
		}
	}

	/// <summary>
	/// for Rich Text.
	///   DB for Painum Sheets, HandGage, Icons.
	/// </summary>
	public class RichTextSpriteDB
	{
		protected Dictionary<string, RichTextSpriteParam> m_parts_db = new Dictionary<string, RichTextSpriteParam>();

		public RichTextSpriteDB() {
		}

		public int Count {
			get {
				return m_parts_db.Count;
			}
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key, so each part name can be
		/// registered only once.
		/// </summary>
		public void AddParts(string in_key, RichTextSpriteParam in_value) {
			m_parts_db.Add(in_key, in_value);
		}

		/// <summary>
		/// Returns false, with a null param, when the key is absent.
		/// </summary>
		public bool FindParts(string in_key, out RichTextSpriteParam out_param) {
			out_param = null;
			if (!m_parts_db.TryGetValue(in_key, out out_param)) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Spawn PaiDB
	/// </summary>
	public class PaiIconPartsDB_Spawner : System.IDisposable
	{
		bool m_is_ready;
		RichTextSpriteDB m_parts_db = new RichTextSpriteDB();

		/// <summary>
		/// Loading starts at construction on a global coroutine. IsReady becomes true only after
		/// every part is registered, and GetIconSpriteDB returns the same DB instance before then,
		/// while it is still empty.
		/// </summary>
		public PaiIconPartsDB_Spawner() {
			GlobalSceneManager.StartGlobalCoroutine(loadTask());
		}

		public bool IsReady { get { return m_is_ready; } }

		private IEnumerator loadTask() {
			// Loads the tile file set if it is not loaded yet, then polls once per frame until
			// loading ends.
			if (!DraveBex.FileSets.PAIMOJI.PAIMOJI00.IsLoaded) {
				DraveBex.FileSets.PAIMOJI.PAIMOJI00.Load(true);
			}
			while (DraveBex.FileSets.PAIMOJI.PAIMOJI00.IsLoading) {
				yield return new WaitForEndOfFrame();
			}

			// Create PaiDB.
			SpriteDB paimoji_spr_db;
			// The composition is used only to build the sprite DB and is disposed right
			// afterwards.
			using (AE.IComposition comp = DraveBex.FileSets.PAIMOJI.PAIMOJI00.Manager.FileSet.NewComposition("SPRITES")) {
				paimoji_spr_db = new SpriteDB(comp);
			}

			// delegate entity.
			AEAuthScreenManager manager = AEFunctions.GetAEManager(AEScreens.User);
			// A temporary sprite is created only to obtain the sheet's material, which every part
			// shares; it is destroyed after registration.
			AESprite temp_sprite = paimoji_spr_db.CreateSprite(PaiNum.PN_MAN_1.ToString(), manager);

			// add to manage.
			PaiNum[] all_pai = DispConfig.getAllPainumList();
			// Every tile from DispConfig is registered under its PaiData name at half scale.
			foreach (PaiNum pai in all_pai) {
				string pai_name = PaiData.PaiNumToString(pai);
				ClipTexture ct = paimoji_spr_db.GetClipTexture(pai_name);
				m_parts_db.AddParts(pai_name, new RichTextSpriteParam(ct, temp_sprite.material, new Vector2(0.5f, 0.5f)));
			}

			// add closed pai.
			{
				ClipTexture closed_pai_ct = paimoji_spr_db.GetClipTexture(RichTextUtil.CLOSED_PAI_AUTH_NAME);
				m_parts_db.AddParts(RichTextUtil.CLOSED_PAI_AUTH_NAME, new RichTextSpriteParam(closed_pai_ct, temp_sprite.material, new Vector2(0.5f, 0.5f)));
			}

			// dispose.
			Object.Destroy( temp_sprite );

			// Done !
			m_is_ready = true;
			yield break;
		}

		public RichTextSpriteDB GetIconSpriteDB() {
			return m_parts_db;
		}

		public void Dispose() {
		}
	}
}
