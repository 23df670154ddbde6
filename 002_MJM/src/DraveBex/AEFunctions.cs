/*
 * Gathers static helpers for the AE player and sprite components: setting anchor points from a
 * pivot, finding layers by name or by slash-separated path, switching layer video and audio on or
 * off, copying a layer's transform onto another object once or through an attached AESnapper, and
 * setting playback ranges from markers. GameObject overloads fetch every PlayerBase component and
 * forward to the per-player overloads, which forward to the composition overloads, so each level
 * does its own null check. Screen and layout calls are handed to Impl. The path lookup feeds the
 * string-based snap and visibility-switch helpers.
 */
using UnityEngine;
using AEU = DraveBex;

namespace DraveBex
{
	/// <summary>
	/// AEAuthinging用Util関数
	/// </summary>
	public static class AEFunctions
	{
		public static AEAuthScreenManager GetAEManager(this AEScreens aeScreens) { return Impl.GetAEManager(aeScreens); }
		/// <summary>
		/// Only an AEWidgetScreenManager yields its aeScreen; any other manager type, and a null
		/// manager (the as cast gives null), ends in an InvalidCastException rather than a null
		/// result.
		/// </summary>
		public static AEScreens GetAEScreens(AEAuthScreenManager manager)
		{
			AEWidget.AEWidgetScreenManager widgetM = manager as AEWidget.AEWidgetScreenManager;
			if (widgetM != null)
			{
				return widgetM.aeScreen;
			}
			throw new System.InvalidCastException("AEFunctions.GetAEScreens : AEAuthScreenManagerからAEWidgetScreenManagerにキャスト失敗");
		}


		#region AE GameObject関数郡

		/// <summary>
		/// AEオブジェクト又はコンポジションの原点を指定位置にする
		/// </summary>
		/// <param name="in_ae_player">基準を設定したいAEPlayer</param>
		/// <param name="in_pivot">基準位置</param>
		public static void SetAnchorPoint(AEU.PlayerBase in_ae_player, AEU.LayoutPivot in_pivot = AEU.LayoutPivot.TopLeft)
		{
			if (null == in_ae_player)
			{// playerがnull
				return;
			}
			// Offsets are measured from the top-left of contentSize with y growing downward, so
			// Bottom rows take the full height; TopLeft keeps 0 on both axes. The first switch
			// picks x from the column, the second picks y from the row. Example: content 200 by
			// 100 with MiddleCenter gives anchor (100, 50, 0).
			float x = 0, y = 0;
			switch (in_pivot)
			{
				case AEU.LayoutPivot.TopCenter:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.BottomCenter:
					x = in_ae_player.contentSize.x * 0.5f;
					break;
				case AEU.LayoutPivot.TopRight:
				case AEU.LayoutPivot.MiddleRight:
				case AEU.LayoutPivot.BottomRight:
					x = in_ae_player.contentSize.x;
					break;
			}
			switch (in_pivot)
			{
				case AEU.LayoutPivot.MiddleLeft:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.MiddleRight:
					y = in_ae_player.contentSize.y * 0.5f;
					break;
				case AEU.LayoutPivot.BottomLeft:
				case AEU.LayoutPivot.BottomCenter:
				case AEU.LayoutPivot.BottomRight:
					y = in_ae_player.contentSize.y;
					break;
			}
			in_ae_player.anchorPoint = new Vector3(x, y, 0);
		}
		/// <summary>
		/// AEオブジェクト又はコンポジションの原点を指定位置にする
		/// </summary>
		/// <param name="in_ae_sprite">移動させたいAESprite</param>
		/// <param name="in_pivot">基準位置</param>
		public static void SetAnchorPoint(AEU.SpriteBase in_ae_sprite, AEU.LayoutPivot in_pivot = AEU.LayoutPivot.TopLeft)
		{
			if (null == in_ae_sprite)
			{// playerがnull
				return;
			}
			// Same column-and-row computation as the PlayerBase overload, reading the sprite's
			// contentSize; e.g. 64 by 64 with BottomRight gives (64, 64, 0).
			float x = 0, y = 0;
			switch (in_pivot)
			{
				case AEU.LayoutPivot.TopCenter:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.BottomCenter:
					x = in_ae_sprite.contentSize.x * 0.5f;
					break;
				case AEU.LayoutPivot.TopRight:
				case AEU.LayoutPivot.MiddleRight:
				case AEU.LayoutPivot.BottomRight:
					x = in_ae_sprite.contentSize.x;
					break;
			}
			switch (in_pivot)
			{
				case AEU.LayoutPivot.MiddleLeft:
				case AEU.LayoutPivot.MiddleCenter:
				case AEU.LayoutPivot.MiddleRight:
					y = in_ae_sprite.contentSize.y * 0.5f;
					break;
				case AEU.LayoutPivot.BottomLeft:
				case AEU.LayoutPivot.BottomCenter:
				case AEU.LayoutPivot.BottomRight:
					y = in_ae_sprite.contentSize.y;
					break;
			}
			in_ae_sprite.anchorPoint = new Vector3(x, y, 0);
		}
		/// <summary>
		/// 指定したゲームオブジェクトに存在するAEU.PlayerBaseしい対し、AEオブジェクト又はコンポジションの原点を指定位置にする
		/// </summary>
		/// <param name="in_gobj"></param>
		/// <param name="in_anchor"></param>
		public static void SetAnchorPoint(this GameObject in_gobj, AEU.LayoutPivot in_anchor = AEU.LayoutPivot.TopLeft)
        {
			// The pivot is applied to every PlayerBase component and then every SpriteBase
			// component, each from its own contentSize; an object with neither is left unchanged.
			AEU.PlayerBase[] players = in_gobj.GetComponents<AEU.PlayerBase>();
			if (players.Length > 0)
			{
				foreach (AEU.PlayerBase p in players)
				{
					AEFunctions.SetAnchorPoint(p, in_anchor);
				}
			}
			AEU.SpriteBase[] sprites = in_gobj.GetComponents<AEU.SpriteBase>();
			if(sprites.Length > 0)
            {
				foreach (AEU.SpriteBase p in sprites)
				{
					AEFunctions.SetAnchorPoint(p, in_anchor);
				}
			}
		}

		/// <summary>
		/// 指定したゲームオブジェクトに存在するAEU.PlayerBaseしいてに対し、指定のレイヤーを探します、見つかったらレイヤー、なければnullを返す
		/// </summary>
		/// <param name="in_ae_player">侵入AEPlayer</param>
		/// <param name="in_layer_name">検索したいレイヤーの名前</param>
		/// <returns></returns>
		public static AE.ILayer FindLayer(AEU.PlayerBase in_ae_player, string in_layer_name)
		{
			if (null == in_ae_player)
			{ 
				return null;
			}

			// The composition's FindLayerByName matches a single name, not a slash-separated path
			// as FindLayerByPath does.
			AE.ILayer layer = in_ae_player.composition.FindLayerByName(in_layer_name);
			return layer;
		}
		/// <summary>
		/// p指定したゲームオブジェクトに存在するAEU.PlayerBaseしいてに対し、指定のレイヤーを探します、見つかったらレイヤー、なければnullを返す
		/// </summary>
		/// <param name="in_gobj">探索対象のGameObject</param>
		/// <param name="in_layer_name">検索したいレイヤーの名前</param>
		/// <returns></returns>
		public static AE.ILayer FindLayer(GameObject in_gobj, string in_layer_name)
        {
			AEU.PlayerBase[] players = GetAuthComponents(in_gobj);
			if(players.Length < 1)
            {
				return null;
			}
			// Players are tried in GetComponents order and the first non-null hit is returned, so
			// a same-named layer in a later player is never reached.
			foreach(AEU.PlayerBase player in players)
            {
				AE.ILayer find_result = FindLayer(player, in_layer_name);
				if(find_result != null)
                {
					return find_result;
                }
			}
			return null;
		}

		/// <summary>
		/// アタッチしているCompositionを対象に、同名レイヤーのみを残して他のレイヤーを非表示に切り替える
		/// </summary>
		/// <param name="in_ae_player">アタッチしているAEPlayer</param>
		/// <param name="in_layer_name">対象のレイヤー名</param>
		public static void SetVisibleLayer(AEU.PlayerBase in_ae_player, string in_layer_name, bool erase_other = true)
		{
			if (null == in_ae_player)
			{// playerがnull
				return;
			}

			AE.IComposition comp = in_ae_player.composition;

			SetVisibleLayer(comp, in_layer_name, erase_other);
		}
		/// <summary>
		/// in_gobjにアタッチされている同名レイヤーのみを残して他のレイヤーを非表示に切り替える
		/// </summary>
		/// <param name="in_gobj">アタッチしているGameObject</param>
		/// <param name="in_layer_name">対象のレイヤー名</param>
		public static void SetVisibleLayer(GameObject in_gobj, string in_layer_name, bool erase_other = true)
		{
			AEU.PlayerBase[] players = GetAuthComponents(in_gobj);
			if(players.Length < 1)
            {// プレイヤーが見つからなければ何もしない
				return;
			}

			// Each player is processed on its own with the same name and erase flag.
			foreach(AEU.PlayerBase p in players)
            {
				SetVisibleLayer(p, in_layer_name, erase_other);
			}
		}
		/// <summary>
		/// 対象のコンポジションの中で同名レイヤーのみを残して他のレイヤーを非表示に切り替える
		/// </summary>
		/// <param name="in_ae_comp"></param>
		/// <param name="in_layer_name"></param>
		public static void SetVisibleLayer(AE.IComposition in_ae_comp, string in_layer_name, bool erase_other = true)
		{
			if (null == in_ae_comp)
			{// compositionがnull
				return;
			}

			// Every layer whose name equals in_layer_name gets video and audio on, so duplicates
			// are all shown; with erase_other false the other layers keep their current state and
			// the call only turns layers on.
			int layer_count = in_ae_comp.layerCount;
			for (int i = 0; i < layer_count; ++i)
			{
				AE.ILayer layer = in_ae_comp.GetLayer(i);
				if (layer.name == in_layer_name)
				{// レイヤー名が指定レイヤー名と一緒
					layer.videoActive = true;
					layer.audioActive = true;
				}
				else
				{// レイヤー名がが異なっていたら非表示にする
					if (erase_other)
					{
						layer.videoActive = false;
						layer.audioActive = false;
					}
				}
			}
		}

		/// <summary>
		/// _gobjにアタッチされたAEU.PlayerBase継承のコンポーネントの配列を返す。
		/// コンポーネントがなければ要素数0の配列を返す。
		/// </summary>
		/// <returns></returns>
		public static AEU.PlayerBase[] GetAuthComponents(GameObject in_gobj)
        {
			// GetComponents gives an empty array when nothing matches, which the callers' Length
			// checks rely on.
			AEU.PlayerBase[] players = in_gobj.GetComponents<AEU.PlayerBase>();
			return players;
		}
		#endregion

		#region スクリーン変更に伴うレイアウト組み替え用

		/// <summary>
		/// LayoutPivot側のオブジェクト名を返す
		/// </summary>
		public static string GetLayoutPivotObjectName(LayoutBase layout, LayoutMode in_layout_mode)
        {
			// The name is the enum member name; MAIN_VIEW prefixes outer_, SAFE_AREA and any other
			// mode keep it as is. Example: a member named CENTER gives CENTER or outer_CENTER.
			string return_s = layout.ToString();
			switch (in_layout_mode)
			{
				case LayoutMode.SAFE_AREA:
					break;
				case LayoutMode.MAIN_VIEW:
					return_s = "outer_" + return_s;
					break;
			}
			return return_s;
		}
		/// <summary>
		/// 指定したゲームオブジェクトを指定のレイアウトの下に接続します。
		/// </summary>

		public static bool ConnectToLayoutPivot(GameObject in_gobj, AEAuthScreenManager manager , LayoutBase in_layout, LayoutMode in_layout_mode = LayoutMode.SAFE_AREA)
		{
            return Impl.ConnectToLayoutPivot(in_gobj, manager, in_layout, in_layout_mode);
		}

		public static bool ConnectToLayoutPivot(GameObject in_gobj, AEScreens in_screen, LayoutBase in_layout, LayoutMode in_layout_mode = LayoutMode.SAFE_AREA)	
		{
            return Impl.ConnectToLayoutPivot(in_gobj, in_screen, in_layout, in_layout_mode);
		}

		/// <summary>
		/// LayoutBase.CENTERを探して、auth.transformをLayoutBase.CENTERの子にします。
		/// </summary>
		public static bool SetupToCenterDisp<T>(T auth, AEAuthScreenManager manager) where T : AEU.SpriteBase
        {
            return Impl.SetupToCenterDisp<T>(auth, manager);
		}

		public static bool SetupToCenterDisp<T>(T auth, AEScreens in_screen) where T : AEU.SpriteBase
		{
            return Impl.SetupToCenterDisp<T>(auth, in_screen);
		}

		#endregion

		#region AEレイヤーとかの操作とか

		public static AE.ILayer FindLayerByNameInAComp(AE.IComposition comp, string layerName)
		{
			AE.ILayer result = null;
            // The loop does not stop on a match, so when several layers share the name the one
            // with the highest index is returned; null when none match.
            for (int i = 0; i < comp.layerCount; i++)
            {
                AE.ILayer layer = comp.GetLayer(i);
				if(layer.name == layerName)
                {
					result = layer;
				}
				
			}
			return result;
		}
		/// <summary>
		/// Resolves one segment per level: the first segment is looked up in aeComp, each later one
		/// in the composition that the previously found layer uses as its source. Example: a/b/c
		/// finds a, then b inside a's source composition, then c inside b's, and returns c. A
		/// missing segment or an intermediate layer without a composition source returns null.
		/// </summary>
		public static AE.ILayer FindLayerByPath(AE.IComposition aeComp, string layerPath)
        {
			//スラッシュでパスを区切っていく
			string[] comps = layerPath.Split('/');
			//先頭のコンポジション名からフォーカスを与えられたコンポジション内を検索
			AE.ILayer result_layer = FindLayerByNameInAComp(aeComp, comps[0]);
			if (result_layer != null)
			{//フォーカスを与えられたコンポジション内に先頭のコンポジション名が見つかったら、
			 //レイヤーの元データがコンポジションかどうかをチェック
			 //先頭のスラッシュを飛ばしてforを2回目以降の要素から回す。
				for (int i = 1; i < comps.Length; i += 1)
				{
					AE.IComposition contents_container = result_layer.sourceItem as AE.IComposition;
					if (contents_container != null)
					{
						AE.ILayer result_layer_iter = FindLayerByNameInAComp(contents_container, comps[i]);
						if (result_layer_iter != null)
						{
							result_layer = result_layer_iter;
						}
						else
						{//途中でどうしても見つからないコンポジション名があったらnullを返す。
							return null;
						}
					}
					else
					{//途中でコンポジションじゃない要素にぶち当たったらnullを返す。
						return null;
					}
				}
			}
			else
			{//フォーカスを与えられたコンポジション内に先頭のコンポジション名がなかったらnullを返す。
				return null;
			}
			return result_layer;
		}

		public static AE.ILayer FindLayerByPath(AE.ILayer aeLayer, string layerPath)
        {
			// The path is resolved inside aeLayer's source composition, so its first segment names
			// a child of aeLayer, not aeLayer itself; a layer without a composition source gives
			// null.
			AE.IComposition comp = aeLayer.sourceItem as AE.IComposition;
			if(comp == null)
            {
				return null;
            }
			return FindLayerByPath(comp, layerPath);
		}
		/// <summary>
		/// aeLayerの中から名前が一致するレイヤーを検索する。
		/// </summary>
		/// <param name="aeLayer">検索の基準となるコンポジションレイヤー</param>
		/// <param name="visible">trueなら表示、falseなら非表示</param>
		/// <returns></returns>
		public static AE.ILayer SetVisibleLayerSwitch(AE.ILayer aeLayer, string layerPath, bool visible)
		{
			// Video and audio both follow the flag; the found layer is returned, and null means
			// the path did not resolve and nothing changed.
			AE.ILayer result = FindLayerByPath(aeLayer, layerPath);
            if (result == null)
            {
				return null;
			}
            result.videoActive = visible;
			result.audioActive = visible;
			return result;
		}

		/// <summary>
		/// aeCompを対称に名前が一致するレイヤーを表示非表示の切り替えを行う
		/// </summary>
		/// <param name="aeComp">検索の対象になるコンポジション</param>
		/// <param name="visible">trueなら表示、falseなら非表示</param>
		/// <returns></returns>
		public static AE.ILayer SetVisibleLayerSwitch(AE.IComposition aeComp, string layerPath, bool visible)
		{
			// Same as the layer overload except that the first path segment is looked up directly
			// in aeComp.
			AE.ILayer result = FindLayerByPath(aeComp, layerPath);
			if (result == null)
			{
				return null;
			}
			result.videoActive = visible;
			result.audioActive = visible;
			return result;

		}

		public static void SetVisibleAllLayerSwitch(AE.IComposition aeComp, bool visible)
        {
			// Only the top-level layers of aeComp are set; layers inside nested compositions are
			// not visited.
			for (int i = 0; i < aeComp.layerCount; i++)
			{
				AE.ILayer layer = aeComp.GetLayer(i);
				layer.videoActive = visible;
				layer.audioActive = visible;
			}
		}
		/// <summary>
		/// parentCompNameのレイヤーのコンポジション内で、targetLayerNameのレイヤーのみを表示する
		/// </summary>
		/// <param name="aeItem"></param>
		/// <param name="parentCompName"></param>
		/// <param name="targetLayerName"></param>
		/// <returns>切り替えができたらtrue</returns>	
		public static bool ChangeVisibleLayer(AEU.PlayerBase aeItem, string parentCompName, string targetLayerName)
		{
			// parentCompName is matched at the player's top level; inside its source composition
			// the target is shown and all others hidden, since the erase flag keeps its default
			// true. False when the parent is missing, not a composition, or aeItem is null.
			AE.ILayer parentCompLayer = AEFunctions.FindLayer(aeItem, parentCompName);
			if (parentCompLayer != null)
			{
				AE.IComposition composition = parentCompLayer.sourceItem as AE.IComposition;
				if (composition != null)
				{
					AEFunctions.SetVisibleLayer(composition, targetLayerName);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// sourcePlayer, sourceLayerにより指定されるレイヤーのtransformをtargetTransにコピーする
		/// </summary>
		/// <param name="sourcePlayer">レイヤーが含まれるプレイヤー</param>
		/// <param name="sourceLayer">対象のレイヤー</param>
		/// <param name="targetTrans">コピー先のトランスフォーム</param>
		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, Transform targetTrans, Matrix4x4 offset)
		{
			// The player is updated first so the layer values read below belong to its current
			// state.
			sourcePlayer.PlayUpdate();
			// A zero scale on any axis collapses the target to zero scale and returns before the
			// matrix is decomposed.
			if (sourceLayer.scaleX == 0f
				|| sourceLayer.scaleY == 0f
				|| sourceLayer.scaleZ == 0f)
			{
				targetTrans.localScale = Vector3.zero;
				return;
            }
			// If the parent has a zero local scale on any axis the target is left untouched, since
			// the scale division by the parent's lossyScale below would give no usable value.
			if(targetTrans.parent != null)
            {
				if (targetTrans.parent.localScale.x == 0f
					|| targetTrans.parent.localScale.y == 0f
					|| targetTrans.parent.localScale.z == 0f)
				{
					return;
				}
			}

			if (targetTrans.parent != null)
			{
				Matrix4x4 eachMat = Matrix4x4.identity;
				eachMat.m03 = sourceLayer.anchorPointX;
				eachMat.m13 = sourceLayer.anchorPointY;
				eachMat.m23 = sourceLayer.anchorPointZ;
				// Manager local-to-world, times the layer's global matrix, times a translation by
				// the layer's anchor point, times the caller's offset; the anchor translation
				// makes the matrix origin land on the layer's anchor point.
				Matrix4x4 lMatrix = sourcePlayer.manager.transform.localToWorldMatrix * sourceLayer.globalMatrix * eachMat * offset;

				Conversion.SimpleTransform simpleTrans = Conversion.AEMatrixToSimpleTransform(lMatrix);
				targetTrans.position = simpleTrans.position;
				targetTrans.rotation = simpleTrans.rotation;
				// Position and rotation are set in world space, but the decomposed scale is a
				// world scale, so it is divided by the parent's lossyScale to get a local one.
				// Example: decomposed scale 1 under a parent with lossyScale 2 gives localScale
				// 0.5.
				targetTrans.localScale = new Vector3(
												simpleTrans.scale.x * (1.0f / targetTrans.parent.lossyScale.x),
												simpleTrans.scale.y * (1.0f / targetTrans.parent.lossyScale.y),
												simpleTrans.scale.z * (1.0f / targetTrans.parent.lossyScale.z));
				
			}
			else
			{
				Matrix4x4 eachMat = Matrix4x4.identity;
				eachMat.m03 = sourceLayer.anchorPointX;
				eachMat.m13 = sourceLayer.anchorPointY;
				eachMat.m23 = sourceLayer.anchorPointZ;
				Matrix4x4 lMatrix = sourcePlayer.manager.transform.localToWorldMatrix * sourceLayer.globalMatrix * eachMat * offset;

				Conversion.SimpleTransform simpleTrans = Conversion.AEMatrixToSimpleTransform(lMatrix);
				targetTrans.position = simpleTrans.position;
				targetTrans.rotation = simpleTrans.rotation;
				// Without a parent, local scale equals world scale, so the decomposed scale is
				// used directly.
				targetTrans.localScale = simpleTrans.scale;
				
			}
		}

		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, AEU.SpriteBase aeItem)
		{
			// After the transform copy the sprite also takes the layer's anchor point and global
			// color, and a PlayerBase item is updated so it reflects them.
			SnapToAELayer(sourcePlayer, sourceLayer, aeItem.transform, Matrix4x4.identity);
			aeItem.anchorPoint = sourceLayer.anchorPoint;
			aeItem.color = sourceLayer.globalColor;
			if (aeItem is AEU.PlayerBase)
			{
				(aeItem as AEU.PlayerBase).PlayUpdate();
			}
		}

		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, Transform targetTrans)
		{
			SnapToAELayer(sourcePlayer, sourceLayer, targetTrans, Matrix4x4.identity);
		}

		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, string sourceLayerName, Transform targetTrans)
		{
			// The name is resolved as a slash-separated path from the player's root composition;
			// an unresolved path leaves the target unchanged.
			AE.ILayer sourceLayer = AEFunctions.FindLayerByPath(sourcePlayer.composition, sourceLayerName);
			if (sourceLayer != null)
			{
				SnapToAELayer(sourcePlayer, sourceLayer, targetTrans, Matrix4x4.identity);
			}
		}

		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, string sourceLayerName, AEU.SpriteBase aeItem)
		{
			AE.ILayer sourceLayer = AEFunctions.FindLayerByPath(sourcePlayer.composition, sourceLayerName);
			if (sourceLayer != null)
			{
				SnapToAELayer(sourcePlayer, sourceLayer, aeItem);
			}
		}

		public static void SnapToAELayer(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, AEU.SpriteBase aeItem, Matrix4x4 offset)
		{
			// Same as the three-argument sprite overload with the offset multiplied last into the
			// layer matrix.
			SnapToAELayer(sourcePlayer, sourceLayer, aeItem.transform, offset);
			aeItem.anchorPoint = sourceLayer.anchorPoint;
			aeItem.color = sourceLayer.globalColor;
			if (aeItem is AEU.PlayerBase)
			{
				(aeItem as AEU.PlayerBase).PlayUpdate();
			}
		}
		/// <summary>
		/// レイヤーの色はプレイヤーの色が引き継がれる版。
		/// </summary>
		/// <param name="sourcePlayer"></param>
		/// <param name="sourceLayer"></param>
		/// <param name="aeItem"></param>
		public static void SnapToAELayerInheritColor(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, AEU.SpriteBase aeItem)
		{
			// Unlike the sprite SnapToAELayer this keeps the item's own anchor point and copies
			// only the layer's global color.
			SnapToAELayer(sourcePlayer, sourceLayer, aeItem.transform, Matrix4x4.identity);
			aeItem.color = sourceLayer.globalColor;
			if (aeItem is AEU.PlayerBase)
			{
				(aeItem as AEU.PlayerBase).PlayUpdate();
			}
		}

		public static void SnapToAELayerInheritColor(AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, AEU.SpriteBase aeItem, Matrix4x4 offset)
		{
			SnapToAELayer(sourcePlayer, sourceLayer, aeItem.transform, offset);
			aeItem.color = sourceLayer.globalColor;
			if (aeItem is AEU.PlayerBase)
			{
				(aeItem as AEU.PlayerBase).PlayUpdate();
			}
		}

		/// <summary>
		/// 別スクリーンのマネージャーに属するaeItemをレイヤーに合わせ、aeItemのマネージャーの子に付け直す。
		/// </summary>
		/// <param name="sourcePlayer"></param>
		/// <param name="sourceLayerName"></param>
		/// <param name="aeItem"></param>
		public static void SnapToAELayerOtherScreen(AEU.PlayerBase sourcePlayer, string sourceLayerName, AEU.SpriteBase aeItem)
		{
			// If the item belongs to another manager, its local position, rotation and scale are
			// saved, it is reparented under its own manager, and the saved values are written back
			// as local values there.
			SnapToAELayer(sourcePlayer, sourceLayerName, aeItem.transform);
			if (aeItem.manager != sourcePlayer.manager)
			{
				Vector3 pos = aeItem.transform.localPosition;
				Quaternion rot = aeItem.transform.localRotation;
				Vector3 scale = aeItem.transform.localScale;

				aeItem.transform.parent = aeItem.manager.transform;

				aeItem.transform.localPosition = pos;
				aeItem.transform.localRotation = rot;
				aeItem.transform.localScale = scale;
			}
		}

		/// <summary>
		/// 指定のワールド空間のオブジェクトを指定のスプライトに投影する
		/// 
		/// </summary>
		/// <param name="source"></param>
		/// <param name="aeItem"></param>
		public static void SnapToWorldObject(Camera projectionCamera, Transform source, AEU.SpriteBase aeItem)
		{
			// Viewport coordinates run 0 to 1 with y up; they are scaled by the manager's
			// screenSize with y flipped to a negative downward axis and z kept. Example: viewport
			// (0.5, 0.25) on 1920 by 1080 gives (960, -810). Items whose manager is not an
			// AEAuthScreenManager are not moved.
			Vector3 viewportPos = projectionCamera.WorldToViewportPoint(source.position);

			AEAuthScreenManager manager = aeItem.manager as AEAuthScreenManager;
			if (manager != null)
			{
				Vector3 newPos = new Vector3(viewportPos.x * manager.screenSize.x, -(1.0f - viewportPos.y) * manager.screenSize.y, viewportPos.z);
				aeItem.transform.localPosition = newPos;
			}


		}
		/// <summary>
		/// aeItemにレイヤーを追跡するコンポーネントを追加する。レイヤー座標のコピーは常に指定オブジェクトのアクティブがONのとき
		/// </summary>
		/// <param name="sourcePlayer">レイヤーが含まれるプレイヤー</param>
		/// <param name="layer">対象のレイヤー</param>
		/// <param name="aeItem">コピー先のトランスフォーム</param>
		public static void SnapToAELayerPermanent(AEU.PlayerBase sourcePlayer, AE.ILayer layer, AEU.SpriteBase aeItem)
		{
			// An existing AESnapper is reused so repeated calls reconnect one component rather
			// than stacking several; this overload passes transformOnly and inheritColor as false.
			AESnapper s = aeItem.gameObject.GetComponent<AESnapper>();
			if (s == null)
			{
				s = aeItem.gameObject.AddComponent<AESnapper>();
				if (s == null)
				{
					return;
				}
			}
			s.Connect(sourcePlayer, layer, false, false);
		}

		public static void SnapToAELayerPermanent(AEU.PlayerBase sourcePlayer, AE.ILayer layer, AEU.SpriteBase aeItem, bool transformOnly)
		{
			AESnapper s = aeItem.gameObject.GetComponent<AESnapper>();
			if (s == null)
			{
				s = aeItem.gameObject.AddComponent<AESnapper>();
				if (s == null)
				{
					return;
				}
			}
			s.Connect(sourcePlayer, layer, transformOnly, false);
		}

		public static void SnapToAELayerPermanent(AEU.PlayerBase sourcePlayer, AE.ILayer layer, AEU.SpriteBase aeItem, bool transformOnly, bool inheritColor)
		{
			AESnapper s = aeItem.gameObject.GetComponent<AESnapper>();
			if (s == null)
			{
				s = aeItem.gameObject.AddComponent<AESnapper>();
				if (s == null)
				{
					return;
				}
			}
			s.Connect(sourcePlayer, layer, transformOnly, inheritColor);
		}
		/// <summary>
		/// snspに渡すtranslateパラメータを特定の値に固定するときに使用する
		/// </summary>
		/// <param name="sourcePlayer"></param>
		/// <param name="layer"></param>
		/// <param name="aeItem"></param>
		/// <param name="transformOnly"></param>
		/// <param name="inheritColor"></param>
		/// <param name="translate"></param>
		public static void SnapToAELayerPermanent(AEU.PlayerBase sourcePlayer, AE.ILayer layer, AEU.SpriteBase aeItem, bool transformOnly, bool inheritColor, Vector3 translate)
		{
			AESnapper s = aeItem.gameObject.GetComponent<AESnapper>();
			if (s == null)
			{
				s = aeItem.gameObject.AddComponent<AESnapper>();
				if (s == null)
				{
					return;
				}
			}
			s.Connect(sourcePlayer, layer, transformOnly, inheritColor);
			// The translate offset is set on the same snapper right after Connect.
			s.SetOffsetTranslate(translate);
		}

		public static void SnapToAELayerPermanent(AEU.PlayerBase sourcePlayer, string sourceLayerName, AEU.SpriteBase aeItem, bool transformOnly = false)
		{
			AESnapper s = aeItem.gameObject.GetComponent<AESnapper>();
			if (s == null)
			{
				s = aeItem.gameObject.AddComponent<AESnapper>();
				if (s == null)
				{
					return;
				}
			}
			// This overload resolves the layer with the composition's FindLayerByName, not the
			// slash-separated FindLayerByPath used by the string SnapToAELayer overloads.
			AE.ILayer layer = sourcePlayer.composition.FindLayerByName(sourceLayerName);
			s.Connect(sourcePlayer, layer, transformOnly, false);
		}

		#endregion

		#region AE 汎用関数郡

		/// <summary>
		/// カスタム設計したゲームオブジェクトを生成するためのヘルパー
		/// 不具合Hi-speedシーンを再生中にUIのナビゲーションゲームオブジェクトの生成を行うと、
		/// ゲームオブジェクトの名前がAwakeでAdjustされずに複数建作成される問題の回避
		/// </summary>
		public static GameObject CreateUniqGameObject(Transform parent, string name)
        {
			return Impl.CreateUniqGameObject(parent, name);
		}

		public static int GetLayerIdForAEScreens(AEScreens in_screen)
        {
			// The screen's enum value is subtracted from 29, so value 0 maps to 29, value 1 to 28,
			// and so on.
			return 29 - (int)in_screen;
		}
        #endregion


        #region AE画面向けAEの組み込み込みAE関数 

		/// <summary>
		/// 数字の各桁を指定コンポジション内の数字レイヤーの表示に変換して設定する
		/// </summary>
		/// <param name="value">数字</param>
		/// <param name="fillZero">0を埋め込む感じ</param>
		/// <param name="numberComps">各桁の数字用コンポジション（1の位から順）</param>
		public static void SetNumberLayer(int value, bool fillZero, params AE.IComposition[] numberComps)
        {
			// Digit i comes from value divided by 10 to the i; a quotient of 0 without fillZero
			// passes an empty name so the differently named layers are switched off, otherwise the
			// last digit names the layer shown. Example: 305 over three comps shows 5, 0, 3; 5
			// without fillZero shows 5 and hides two, with fillZero shows 5, 0, 0.
			int id = 0;
			for (int i = 0; i < numberComps.Length; ++i)
			{
				id = value / (int)Mathf.Pow(10, i);
				if(id == 0 && !fillZero)
                {
					AEFunctions.SetVisibleLayer(numberComps[i], string.Empty);
				}
				else
                {
					id = id % 10;
					AEFunctions.SetVisibleLayer(numberComps[i], id.ToString());
				}
			}
			// With value 0 and no fillZero every digit would be hidden, so the ones digit is
			// forced to show 0; numberComps must then hold at least one element.
			if (value == 0)
			{
				AEFunctions.SetVisibleLayer(numberComps[0], "0");
			}
		}

		/// <summary>
		/// プレイヤーの時間指定領域（StratTime, EndTime）を指定したマーカーで挟まれた区域に設定する
		/// </summary>
		/// <param name="player">時間指定領域を設定するプレイヤー</param>
		/// <param name="markerName">始点と終点になるマーカーの名前</param>

		public static void SetLoopPlayByMarker(AEU.PlayerBase player, string markerName)
		{
			// The range is set before the wrap mode and seek, so seeking to startTime lands on the
			// marker's start; a missing marker throws before anything changes.
			SetTimeRangeByMarker(player, markerName);
			player.wrapMode = AEU.WrapMode.Loop;
			player.Seek(player.startTime);
		}
		/// <summary>
		/// プレイヤーの時間指定領域（StratTime, EndTime）を指定したマーカーで挟まれた区域に設定する
		/// </summary>
		/// <param name="player">時間指定領域を設定するプレイヤー</param>
		/// <param name="markerName">始点と終点になるマーカーの名前</param>

		public static void SetTimeRangeByMarker(AEU.PlayerBase player, string markerName)
		{
			// The marker is found by its comment; e.g. time 2.0 with duration 1.5 gives startTime
			// 2.0 and endTime 3.5. A missing marker or a duration of 0 or less throws
			// AEAssertException and leaves the range unchanged.
			AE.Marker marker = player.composition.FindMarkerByComment(markerName);
			if (marker == null)
			{
				throw new AEDebug.AEAssertException("marker[" + markerName + "] not found.");
			}
			if (marker.duration <= 0)
			{
				throw new AEDebug.AEAssertException("marker[" + marker.comment + "] has not duration. can not play aeAuth player.");
			}
			player.startTime = marker.time;
			player.endTime = marker.duration + marker.time;

		}
		/// <summary>
		/// プレイヤーの時間指定をAEComposition全体分に戻します
		/// </summary>
		/// <param name="player">時間指定を戻したいプレイヤー</param>

		public static void RestTimeRange(AEU.PlayerBase player)
		{
			player.startTime = player.composition.workAreaStart;
			// endTime adds workAreaDuration to the start, as SetTimeRangeByMarker adds its
			// duration to the start time.
			player.endTime = player.composition.workAreaStart + player.composition.workAreaDuration;
		}

		#endregion

		/// <summary>
		/// ClipTextureの持つUV座標から頂点4つ分を計算して返す。
		/// </summary>
		/// <param name="spriteData"></param>
		/// <returns></returns>

		public static Vector2[] SpriteDataToUV(AEWidget.ClipTexture spriteData)
		{
			// UV0 and UV1 are opposite corners; corners come back as (u0, v0), two mixed corners,
			// then (u1, v1). Example: UV0 (0, 1), UV1 (1, 0) gives (0,1), (1,1), (0,0), (1,0), the
			// order of AESprite's default uv0 to uv3.
			float u0 = spriteData.UV0.x;
			float v0 = spriteData.UV0.y;

			float u1 = spriteData.UV1.x;
			float v1 = spriteData.UV1.y;

			Vector2 lu0 = new Vector2(u0, v0);
			Vector2 lu1, lu2;
			// When u0 exceeds u1 the two middle corners swap: e.g. UV0 (1, 1), UV1 (0, 0) gives
			// lu1 (1, 0) and lu2 (0, 1).
			if (u0 > u1)
			{
				lu1 = new Vector2(u0, v1);
				lu2 = new Vector2(u1, v0);
			}
			else
			{
				lu1 = new Vector2(u1, v0);
				lu2 = new Vector2(u0, v1);
			}
			Vector2 lu3 = new Vector2(u1, v1);

			return new Vector2[] { lu0, lu1, lu2, lu3 };
		}
 	}
}
