/*
 * Base for training page displays. It keeps the rich-text objects laid out inside named rectangle
 * layers, keyed by layer name, plus an optional back button. Drawing text for a layer first
 * destroys any text already there, so each layer holds at most one set. OnExit destroys all cached
 * text and the back button before calling the base exit. Dispose only runs OnExit, so subclasses
 * release their own widgets and then call base.Dispose.
 */
using System;
using System.Collections.Generic;
using AEWidget.Impl;
using FontRender;
using MJM.RichText;

namespace Menu.TrainingMode
{
	/*
	 * ページ情報の UI 表示クラスの基底クラス
	 */
	class TrainingPageDispBase : MenuDispBase, IDisposable
	{
		//////////////////////////////////////////////////////////////////////
		///                              Data                              ///
		//////////////////////////////////////////////////////////////////////
		AEWidget.LoopPushMarkerButton m_back_button = null; // 戻るボタン
		/// <summary>
		/// The constructor replaces this initial value with the database it is given.
		/// </summary>
		RichTextSpriteDB m_parts_db = new RichTextSpriteDB(); // 文章リッチテキスト用スプライト情報DB
		/// <summary>
		/// One list of components per layer name; an entry is removed whenever that layer's text is
		/// cleared.
		/// </summary>
		Dictionary<string, List<RichTextComponent>> m_text_object_dict = // 画面に配置しているテキストオブジェクトのキャッシュ
			new Dictionary<string, List<RichTextComponent>>();


		//////////////////////////////////////////////////////////////////////
		///                            Functions                           ///
		//////////////////////////////////////////////////////////////////////
		/*
		 * コンストラクタ
		 */
		public TrainingPageDispBase(RichTextSpriteDB in_parts_db)
		{
			m_parts_db = in_parts_db;
		}

		protected RichTextSpriteDB PartsDB { get { return m_parts_db; } }

		public AEWidget.LoopPushMarkerButton BackButton { get { return m_back_button; } }

		/*
		 * 画像上のレイヤで指定された矩形の範囲でテキストを表示する（リッチテキスト用）
		 * パラメータ：
		 * in_base_auth			… AEファイルの再生インスタンス
		 * in_rect_layer_name	… 矩形情報があるレイヤの名前
		 * in_text_list			… 表示テキストのリスト
		 * in_style				… フォントスタイル
		 * in_alignment			… 配置
		 * in_priority			… 表示優先度
		 * 戻り値：
		 * レイヤが見つからなかった等でテキストを生成できなかったか false
		 */
		protected bool createTextOnRectLayer(AEWidget.AEWidgetPlayer in_base_auth, string in_rect_layer_name, List<string> in_text_list, FontRenderStyle in_style, UnityEngine.TextAnchor in_alignment, int in_priority)
		{
			// 消去
			disposeTextOnRectLayer(in_rect_layer_name);

			// 矩形取得
			UnityEngine.Rect layer_rect;
			// Returns false without drawing when the layer's rectangle is not found or has zero
			// width or height; any earlier text for the layer is already gone by then.
			if (!DispUtil.getTextRect(in_base_auth, in_rect_layer_name, out layer_rect))
			{
				return false;
			}
			if (layer_rect.width == 0 || layer_rect.height == 0)
			{
				return false;
			}

			// テキストセット
			m_text_object_dict.Add(in_rect_layer_name,
				MJM.RichText.RichTextUtil.setTextInRect(in_text_list, in_style, m_parts_db, layer_rect, in_alignment, in_priority));

			// True means the components are now cached under the layer name, so a later call for
			// the same layer can replace them.
			return true;
		}

		/*
		 * 画像上のレイヤで指定された矩形の範囲に表示したテキストを消去する
		 * パラメータ：
		 * in_rect_layer_name	… 矩形情報があるレイヤの名前
		 * 戻り値：
		 * なし
		 */
		protected void disposeTextOnRectLayer(string in_rect_layer_name)
		{
			List<RichTextComponent> res_list;
			if (m_text_object_dict.TryGetValue(in_rect_layer_name, out res_list))
			{
				foreach (var elem in res_list)
				{

					// Deactivating first hides the object at once, because Unity's Destroy only
					// completes after the current frame.
					elem.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(elem.gameObject);
				}
				res_list.Clear();
				m_text_object_dict.Remove(in_rect_layer_name);
			}
		}

		/*
		 * 更新
		 */
		public virtual void OnUpdate()
		{
		}

		/*
		 * 描画処理
		 */
		public virtual void OnGUI()
		{
		}

		/*
		 * 終了処理
		 */
		public override void OnExit()
		{
			// Clears every layer's text at once, unlike disposeTextOnRectLayer, which clears a
			// single layer.
			foreach (var elem in m_text_object_dict)
			{
				foreach (var res in elem.Value)
				{
					res.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(res.gameObject);
				}
				elem.Value.Clear();
			}
			m_text_object_dict.Clear();

			if (m_back_button != null)
			{
				m_back_button.Dispose();
				m_back_button = null;
			}

			base.OnExit();
		}

		/*
		 * 破棄処理
		 */
		public virtual void Dispose()
		{
			// Calling OnExit and then Dispose repeats the cleanup harmlessly, since the dictionary
			// is empty and the back button is null by then.
			this.OnExit();
		}


		//////////////////////////////////////////////////////////////////////
		///                      Utility Functions                         ///
		//////////////////////////////////////////////////////////////////////
		/*
		 * 戻るボタンを生成するウィジェットを作成する
		 */
		protected void createBackButton()
		{
			// 戻るボタン
			m_back_button = createPushButton(DraveBex.FileSets.MENU.TRAINING.FileSet,
				"BUTTON_BACK", "BASE/BUTTON_BACK__POS");
			// Only the back sound is registered here; other code reaches the button through the
			// BackButton property.
			m_back_button.OnPush.AddOnceEventListener((sender) =>
			{
				// SE再生
				requestBackButtonSE();
			});
		}


	}
}
