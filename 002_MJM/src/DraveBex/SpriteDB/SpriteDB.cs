/*
 * Builds a name-keyed cache of ClipTexture entries from the footage layers of one composition. It
 * also keeps one shared Material, whose main texture comes from the first sprite that has a
 * texture. Callers then use CreateSprite, Contains or GetClipTexture by layer name. Dispose
 * disposes every cached ClipTexture and drops the dictionary.
 */
using System;
using System.Collections.Generic;

using AE;
using AEWidget;

namespace DraveBex.SpriteDB {
	using ClipTexture = AEWidget.ClipTexture;

	class SpriteDB : IDisposable {
		
		// スプライトのキャッシュ用
		private Dictionary<string, ClipTexture> sprites; // [nullable]
		private UnityEngine.Material material; // [nullable]
		
		private bool isDisposed = false; // dispose二重生成防止用
		
		// apv, sudからキャッシュを生成
		public SpriteDB( IComposition comp ) { CreateDB(comp); }
		
		// 共通で使うマテリアルを返す
		public UnityEngine.Material Material { get{ return material; } }
		
		
		// IDisposable用メソッド
		public void Dispose() {
			
			// 二重生成防止
			if ( isDisposed ) {
				return;
			}

			ClearDictionary();

			isDisposed = true;
		}


		// Dictionary削除用
		private void ClearDictionary() {
			
			if ( sprites != null ) {
				
				foreach (var elem in sprites) {
					elem.Value.Dispose();
				}
				sprites.Clear();
				// Setting the field to null makes any later call to ClearDictionary a no-op.
				sprites = null;
			}
		}

		#region 生成関連

		// ILayerからSpriteに必要なデータを取得する
		private ClipTexture LayerToSpriteData(ILayer layer) {

			// 静止画以外は対象外
			if ( layer.sourceItem.itemType != ItemType.Footage ) { return null; }

			// IFootageは静止画データ
			IFootage fo = layer.sourceItem as IFootage;
			
			// 名前、サイズ
			string nm = layer.name;
			int w = (int)fo.width;
			int h = (int)fo.height;
			
			// uv値 (初期値はフルサイズ用にして、fileSourceがあれば上書き)
			float u0=0f, v0=0f, u1=1f, v1=1f;
			// tex stays null when the footage has no file source, or when its obj is not a
			// Texture. Without a file source the UVs keep their full 0 to 1 defaults.
			UnityEngine.Texture tex = null;

			// fileSourceがある時だけ、データを取得する
			if ( fo.files.Count > 0 ) {
				
				FileSource src = fo.files[0];

				// テキストなどの文字列データは読み込み対象外
				tex = src.obj as UnityEngine.Texture;

				// uv値
				u0=src.u0;
				v0=src.v0;

				u1=src.u1;
				v1=src.v1;
			}

			
			return new ClipTexture(nm, tex, w,h, u0,v0, u1,v1);
		}
		

		/// <summary>
		/// Only the comp's direct layers are scanned, not those inside nested comps. Dictionary.Add
		/// throws if two footage layers share a name.
		/// </summary>
		private void CreateDB( IComposition comp ) {

			// 初期化
			sprites = new Dictionary<string, ClipTexture>();

			// LayerのうちTextureだけ取り出す
			for (int i=0; i<comp.layerCount; i++) {
				
				// スプライトな部品データを取り出す
				ClipTexture ct = LayerToSpriteData(comp.GetLayer(i));

				// 取れなかったらスキップ
				if ( ct == null ) { continue; }

				// 取れたので格納する
				sprites.Add(ct.Name, ct);

				// 1つ目のスプライトのデータからマテリアル生成
				if ( material == null ) {
					material = new UnityEngine.Material( UnityEngine.Shader.Find("AEAuth/Default") );
				}
				// This check runs for every sprite. If the first sprite has no texture, the next
				// one that has a texture becomes the main texture. After that, later textures
				// never replace it.
				if ( material.mainTexture == null ) {
					material.mainTexture = ct.Texture;
				}
			}
		}

		#endregion


		// 該当nameのスプライトがディクショナリに存在するか
		public bool Contains( string name ) {
			return sprites.ContainsKey(name);
		}

		// ディクショナリから指定スプライトを取得してAESprite化
		public AESprite CreateSprite( string name, AEAuthScreenManager aeManager ) {

			// ない場合はnull
			if ( !sprites.ContainsKey(name) ) { return null; }

			// あるので取得
			ClipTexture cData;
			// The ContainsKey check above ensures this lookup finds cData.
			sprites.TryGetValue(name, out cData);

			// 部品の生成
			AESprite ae = AEItemCreator.CreateAESprite(name, aeManager, cData.Width, cData.Height);

			// マテリアル等の設定
			ae.material = material;
			
			// 生成するのに必要なデータを取得して
			UnityEngine.Vector2[] uvs = AEFunctions.SpriteDataToUV(cData);
			
			// uv4値を格納する
			ae.uv0 = uvs[0];
			// SpriteDataToUV returns the UVs as an array. Entries 0 to 3 are copied in order into
			// uv0 to uv3.
			ae.uv1 = uvs[1];
			ae.uv2 = uvs[2];
			ae.uv3 = uvs[3];

			// 返す
			return ae;
		}

		public ClipTexture GetClipTexture(string name) {
			// Returns null for an unknown name, the same as CreateSprite does.
			if ( !sprites.ContainsKey(name) ) { return null; }

			ClipTexture cData;
			sprites.TryGetValue(name, out cData);
			return cData;
		}
	}
}
