/*
 * Holds the manager's lifecycle and its shared tables. Awake sizes the EntryId table from the
 * largest enum value, allocates per-load-id object lists, asset bundle slots and blank tile
 * arrays, then registers the fixed canvases. Start picks the first game mode flow, and Update
 * steps that flow and then each button flow once per frame, replacing a flow with a new one for
 * the current request whenever it finishes. Entries map EntryId values to scene objects, created
 * as empty placeholders when missing, and prefab instances are tracked per DataLoadId so they can
 * be destroyed by id. A single pointer id gates touch input, and simple accessors pass hand, dora
 * and result data to other classes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Selnolix.Mahjong;

namespace Selnolix
{
	/// <summary>
	/// GameManager の土台: 起動と毎フレームの進行, 配置Object(EntryId)の表, プレハブの生成と破棄,
	/// アニメーター操作, タッチの指の管理, サーバー通信側(ApiClient)から呼ばれる受け渡し.
	/// </summary>
	public partial class GameManager : SingletonMonoBehaviour<GameManager>
	{
		/// <summary>
		/// タッチ中の指が無いときの mPointerId.
		/// </summary>
		private const int POINTER_NONE = -1;

		/// <summary>
		/// 画面に最初からあるキャンバス. 名前で探し, 無ければ空のObjectを置く.
		/// </summary>
		private static readonly EntryId[] sCanvasEntries = {
			EntryId.MainCanvas, EntryId.UnderCanvas, EntryId.RightCanvas,
			EntryId.TopCanvas, EntryId.TopCenterCanvas, EntryId.EffectCanvas,
		};

		// 4枚揃いで玉が増えた牌 (BLANK_ID で無し)
		private PaiId mPlusBallPai = PaiId.BLANK_ID;

		#region 起動と進行

		void Awake()
		{
			// When InstanceCheckOnAwake returns false, nothing below runs and none of the tables
			// are built.
			if (!InstanceCheckOnAwake())
			{
				return;
			}

			int entry_max = 0;
			foreach (EntryId id in Enum.GetValues(typeof(EntryId)))
			{
				// The table is sized by the highest enum value plus one, not by the count, so
				// values with gaps still fit as indexes; e.g. values 0, 1 and 5 give 6 slots.
				entry_max = Math.Max(entry_max, (int)id + 1);
			}
			mEntryObjects = new GameObject[entry_max];
			mGameObjects = new List<GameObject>[(int)DataLoadId.Num];
			for (int i = 0; i < mGameObjects.Length; i++)
			{
				mGameObjects[i] = new List<GameObject>();
			}
			mAssetBundles = new AssetBundle[(int)AssetBundlePath.Num];
			mNameBuilder = new StringBuilder();

			mPais = new Pai[JanPai.TEHAI_MAX];
			for (int i = 0; i < mPais.Length; i++)
			{
				// Slots hold blank tiles carrying their index; they are later changed in place
				// through Set and SetBlank.
				mPais[i] = new Pai(PaiId.BLANK_ID, i);
			}
			mOpenPais = new Pai[JanPai.TEHAI_MAX];
			for (int i = 0; i < mOpenPais.Length; i++)
			{
				mOpenPais[i] = new Pai(PaiId.BLANK_ID, i);
			}
			mSutePaiId = new Pai(PaiId.BLANK_ID, 0);
			mDraPaiId = new Pai(PaiId.BLANK_ID, 0);
			mOpenDraPaiId = new Pai(PaiId.BLANK_ID, 0);
			mUraDraPaiId = new Pai(PaiId.BLANK_ID, 0);
			mPaiCounts = new int[JanPai.TYPE_MAX];
			mNaviValue = new int[JanPai.TEHAI_MAX];
			mNaviWant = new int[JanPai.TYPE_MAX];
			mAgariYakuList = new List<YAKU>();
			mPointerId = POINTER_NONE;

			foreach (EntryId canvas in sCanvasEntries)
			{
				// Each canvas is looked up by its enum name anywhere in the scene, and a missing
				// one is replaced by an empty object of that name.
				SetEntry(canvas, canvas.ToString(), EntryId.None);
			}
		}

		void Start()
		{
			InitBgm();
			// GameFlowChange returns the enumerator that Update then steps each frame.
			mFlowController = GameFlowChange(mGameModeRequest);
		}

		void Update()
		{
			UpdateBgm();

			// ゲームモードの進行. モードのフローが終わったら要求されたモードのフローへ
			if (mFlowController != null && !mFlowController.MoveNext())
			{
				// When a flow finishes, the next one is built from the request at that moment, so
				// a change to mGameModeRequest takes effect only at a flow's end.
				mFlowController = GameFlowChange(mGameModeRequest);
			}

			// ボタン類の進行
			ExitButtonFlow();
			// Button flows are stepped after the game flow in the same frame, so requests set by
			// the game flow are seen at once.
			MainButtonFlow();
			PaiButtonFlow();
			ReachButtonFlow();
			ResignButtonFlow();
		}

		#endregion

		#region 配置Object

		/// <summary>
		/// 登録済みの配置Object. 未登録なら null.
		/// </summary>
		public GameObject GetEntry(EntryId id)
		{
			int index = (int)id;
			if (mEntryObjects == null || index < 0 || mEntryObjects.Length <= index)
			{
				return null;
			}
			GameObject obj = mEntryObjects[index];
			// 破棄済みのObjectは未登録として扱う
			if (obj == null)
			{
				// Unity's null check is true for destroyed objects, so the slot is cleared and the
				// entry counts as unregistered.
				mEntryObjects[index] = null;
				return null;
			}
			return obj;
		}

		/// <summary>
		/// parent の下の path ("A/B/C") にあるObjectを id として登録する. parent が None なら画面全体から探す.
		/// 絵の無いときは途中のObjectを空のObjectで補う.
		/// </summary>
		void SetEntry(EntryId id, string path, EntryId parent = EntryId.None)
		{
			int index = (int)id;
			if (mEntryObjects == null || index < 0 || mEntryObjects.Length <= index)
			{
				return;
			}
			GameObject obj = null;
			if (parent == EntryId.None)
			{
				// GameObject.Find only sees active objects; when nothing is found, an empty object
				// named with the whole path string is created at the scene root.
				obj = GameObject.Find(path);
				if (obj == null)
				{
					obj = new GameObject(path);
				}
			}
			else
			{
				GameObject root = GetEntry(parent);
				if (root != null)
				{
					obj = FindOrCreate(root.transform, path);
				}
			}
			// When the parent entry is missing, obj is still null here, so any earlier
			// registration for id is dropped.
			mEntryObjects[index] = obj;
		}

		/// <summary>
		/// 登録を外す. inactive なら外す前に非表示にする.
		/// </summary>
		void ResetEntry(EntryId id, bool inactive = false)
		{
			GameObject obj = GetEntry(id);
			if (obj != null && inactive)
			{
				obj.SetActive(false);
			}
			int index = (int)id;
			if (mEntryObjects != null && 0 <= index && index < mEntryObjects.Length)
			{
				mEntryObjects[index] = null;
			}
		}

		/// <summary>
		/// 登録を外し, Objectも破棄する.
		/// </summary>
		void ResetEntryWithDestroy(EntryId id)
		{
			GameObject obj = GetEntry(id);
			// The slot is cleared first; DestroyPrefab then also removes the object from the
			// per-id lists.
			ResetEntry(id);
			if (obj != null)
			{
				DestroyPrefab(obj);
			}
		}

		/// <summary>
		/// 配置Objectの表示切替.
		/// </summary>
		public void SetActive(EntryId id, bool active)
		{
			GameObject obj = GetEntry(id);
			if (obj != null)
			{
				obj.SetActive(active);
			}
		}

		/// <summary>
		/// root の下の prefix+番号 (format で整形, start から count 個) それぞれに prefab を1つずつ置く.
		/// </summary>
		void SetChilds(Transform root, GameObject prefab, string prefix, string format, int start, int count)
		{
			if (root == null)
			{
				return;
			}
			// E.g. prefix "Null", format "D2", start 1 and count 3 place children under Null01,
			// Null02 and Null03.
			for (int i = start; i < start + count; i++)
			{
				GameObject anchor = FindOrCreate(root, prefix + i.ToString(format));
				// Without a prefab an empty child named "Null" is placed, so RemoveChilds with
				// that name can remove it.
				GameObject child = (prefab != null) ? Instantiate(prefab, anchor.transform) : new GameObject();
				child.name = (prefab != null) ? prefab.name : "Null";
				child.SetActive(true);
			}
		}

		/// <summary>
		/// SetChilds で置いた name のObjectを prefix+番号 の下から取り除く.
		/// </summary>
		void RemoveChilds(Transform root, string name, string prefix, string format, int start, int count)
		{
			if (root == null)
			{
				return;
			}
			for (int i = start; i < start + count; i++)
			{
				Transform anchor = root.Find(prefix + i.ToString(format));
				if (anchor == null)
				{
					continue;
				}
				Transform child = anchor.Find(name);
				if (child != null)
				{
					// Only the first child with that name under each anchor is removed.
					Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// root から path を辿る. 見つからない段は空のObjectを作って繋ぐ.
		/// </summary>
		GameObject FindOrCreate(Transform root, string path)
		{
			// The whole path is tried first; only on a miss is it walked one name at a time,
			// creating each missing level under the previous one.
			Transform found = root.Find(path);
			if (found != null)
			{
				return found.gameObject;
			}
			Transform current = root;
			foreach (string name in path.Split('/'))
			{
				Transform next = current.Find(name);
				if (next == null)
				{
					GameObject obj = new GameObject(name);
					// With false the local values are kept, so new levels sit at their parent's
					// origin.
					obj.transform.SetParent(current, false);
					next = obj.transform;
				}
				current = next;
			}
			return current.gameObject;
		}

		#endregion

		#region プレハブ

		/// <summary>
		/// bundle から DataLoadId のプレハブを parent の下に生成する. 名前はプレハブ名(Clone無し).
		/// プレハブが読めないときは同じ名前の空のObjectを置く.
		/// </summary>
		GameObject InstantiatePrefab(AssetBundle bundle, DataLoadId id, EntryId parent, bool active = true)
		{
			string name = GetLoadName(id);
			GameObject prefab = null;
			if (bundle != null && name != null)
			{
				prefab = bundle.LoadAsset<GameObject>(name);
			}
			return InstantiateLoaded(prefab, id, name, parent, active);
		}

		/// <summary>
		/// 読み込み済みのAssetBundleから DataLoadId のプレハブを探して生成する.
		/// </summary>
		GameObject InstantiatePrefab(DataLoadId id, EntryId parent, bool active = true)
		{
			string name = GetLoadName(id);
			GameObject prefab = null;
			if (mAssetBundles != null && name != null)
			{
				foreach (AssetBundle bundle in mAssetBundles)
				{
					// Bundles are searched in AssetBundlePath order, and the first one holding the
					// name wins.
					prefab = (bundle != null) ? bundle.LoadAsset<GameObject>(name) : null;
					if (prefab != null)
					{
						break;
					}
				}
			}
			return InstantiateLoaded(prefab, id, name, parent, active);
		}

		GameObject InstantiateLoaded(GameObject prefab, DataLoadId id, string name, EntryId parent, bool active)
		{
			GameObject root = GetEntry(parent);
			GameObject obj;
			if (prefab != null)
			{
				obj = Instantiate(prefab, root != null ? root.transform : null);
				// Renaming drops the (Clone) suffix Unity adds, so lookups by the prefab name find
				// the instance.
				obj.name = prefab.name;
				ResetParticleShader(obj);
			}
			else
			{
				// A missing prefab still yields an object named after the load name without
				// folders or extension, e.g. "x/y/Telop.prefab" gives "Telop", so name lookups
				// keep working.
				obj = new GameObject(name != null ? System.IO.Path.GetFileNameWithoutExtension(name) : id.ToString());
				if (root != null)
				{
					obj.transform.SetParent(root.transform, false);
				}
			}
			obj.SetActive(active);
			int index = (int)id;
			if (mGameObjects != null && 0 <= index && index < mGameObjects.Length)
			{
				// Tracked under its DataLoadId so that UnloadPrefab can destroy every instance of
				// that id.
				mGameObjects[index].Add(obj);
			}
			return obj;
		}

		/// <summary>
		/// DataLoadId から生成したObjectをすべて破棄する.
		/// </summary>
		void UnloadPrefab(DataLoadId id)
		{
			int index = (int)id;
			if (mGameObjects == null || index < 0 || mGameObjects.Length <= index)
			{
				return;
			}
			foreach (GameObject obj in mGameObjects[index])
			{
				if (obj != null)
				{
					Destroy(obj);
				}
			}
			mGameObjects[index].Clear();
		}

		/// <summary>
		/// 生成したObjectを1つ破棄する.
		/// </summary>
		void DestroyPrefab(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			if (mGameObjects != null)
			{
				foreach (List<GameObject> list in mGameObjects)
				{
					// The object is removed from every list, since the id it came from is not
					// known here.
					list.Remove(obj);
				}
			}
			Destroy(obj);
		}

		string GetLoadName(DataLoadId id)
		{
			int index = (int)id;
			if (mLoadNames == null || mLoadNames.mNames == null || index < 0 || mLoadNames.mNames.Length <= index)
			{
				// Without a name table, the enum name is used as the asset name.
				return id.ToString();
			}
			return mLoadNames.mNames[index];
		}

		#endregion

		#region アニメーション

		/// <summary>
		/// 配置Objectのアニメーターにトリガーを送る. reset で先に他のトリガーを消し,
		/// active で非表示のObjectを表示してから送る.
		/// </summary>
		public void SetAnimeTrigger(EntryId id, int trigger, bool reset = false, bool active = false)
		{
			GameObject obj = GetEntry(id);
			if (obj == null)
			{
				return;
			}
			if (active && !obj.activeSelf)
			{
				obj.SetActive(true);
			}
			Animator anime = obj.GetComponent<Animator>();
			if (anime == null || !anime.isActiveAndEnabled)
			{
				return;
			}
			if (reset)
			{
				// Pending triggers are cleared first, so an earlier unconsumed trigger cannot fire
				// after this one.
				anime.ResetTriggerAll();
			}
			anime.SetTrigger(trigger);
		}

		/// <summary>
		/// 配置Objectのアニメーターが layer で hash のステートにあるか.
		/// </summary>
		bool IsAnimeState(EntryId id, int hash, int layer = 0)
		{
			Animator anime = GetEntryAnimator(id);
			if (anime == null || anime.layerCount <= layer)
			{
				return false;
			}
			AnimatorStateInfo info = anime.GetCurrentAnimatorStateInfo(layer);
			// Either the short hash or the full path hash matches, so callers may pass either.
			return info.shortNameHash == hash || info.fullPathHash == hash;
		}

		/// <summary>
		/// 配置Objectのアニメーターが hash のステートを最後まで再生したか.
		/// </summary>
		bool IsAnimeStateEnd(EntryId id, int hash, int layer = 0)
		{
			if (!IsAnimeState(id, hash, layer))
			{
				return false;
			}
			// normalizedTime reaches 1 at the end of the first play; a looping state also passes 1
			// after one loop.
			return 1.0f <= GetEntryAnimator(id).GetCurrentAnimatorStateInfo(layer).normalizedTime;
		}

		Animator GetEntryAnimator(EntryId id)
		{
			GameObject obj = GetEntry(id);
			if (obj == null)
			{
				return null;
			}
			Animator anime = obj.GetComponent<Animator>();
			if (anime == null || !anime.isActiveAndEnabled)
			{
				return null;
			}
			return anime;
		}

		#endregion

		#region 乱数

		/// <summary>
		/// min 以上 max 未満の乱数.
		/// </summary>
		int GetRandom(int min, int max)
		{
			// Unity's integer Range excludes max, e.g. (0, 3) gives 0, 1 or 2.
			return UnityEngine.Random.Range(min, max);
		}

		#endregion

		#region タッチの指

		/// <summary>
		/// 押された指を操作中の指にする. 別の指が操作中なら受け付けない.
		/// </summary>
		public bool SetPointerId(int pointerId)
		{
			if (mPointerId == POINTER_NONE || mPointerId == pointerId)
			{
				// Only one finger operates at a time: the first finger down claims the pointer,
				// and the same finger may claim it again.
				mPointerId = pointerId;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 離された指が操作中の指なら操作を終える.
		/// </summary>
		public void ResetPointerId(int pointerId)
		{
			if (mPointerId == pointerId)
			{
				mPointerId = POINTER_NONE;
			}
		}

		/// <summary>
		/// 操作中の指だけがボタンに入れる.
		/// </summary>
		public bool IsPointerEnter(int pointerId)
		{
			return mPointerId == pointerId;
		}

		/// <summary>
		/// クリックは操作が許されていて, 離した指が操作中の指(離した直後は無し)のときだけ.
		/// </summary>
		public bool IsPointClick(int pointerId)
		{
			if (!mPointClickOk)
			{
				return false;
			}
			// Accepted while mPointClickOk is set, when no finger holds the pointer (as right
			// after release) or when the holding finger is this one.
			return mPointerId == POINTER_NONE || mPointerId == pointerId;
		}

		/// <summary>
		/// フリックもクリックと同じ条件.
		/// </summary>
		public bool IsPointFlick(int pointerId)
		{
			return IsPointClick(pointerId);
		}

		#endregion

		#region 通信側との受け渡し

		public void SetRichi(bool richi)
		{
			mIsReach = richi;
		}

		public void SetWRichi(bool wrichi)
		{
			mIsDoubleReach = wrichi;
		}

		public bool IsRichi()
		{
			return mIsReach;
		}

		public Pai GetDoraId()
		{
			return mDraPaiId;
		}

		public Pai GetUraDoraId()
		{
			return mUraDraPaiId;
		}

		public void SetUraDraPaiId(PaiId pai_id)
		{
			// Changed in place, so a Pai returned earlier by GetUraDoraId sees the new value.
			mUraDraPaiId.Set(pai_id);
		}

		/// <summary>
		/// 手牌の牌ID (BLANK を除く).
		/// </summary>
		public List<int> GetTehai()
		{
			List<int> tehai = new List<int>();
			// Blank slots are skipped, so list positions stop matching slot indexes once any slot
			// is blank.
			foreach (Pai pai in mPais)
			{
				if (!pai.IsBlank())
				{
					tehai.Add((int)pai.mPaiId);
				}
			}
			return tehai;
		}

		public List<YAKU> GetAgariYakuList()
		{
			// Returns the live list, not a copy.
			return mAgariYakuList;
		}

		public int GetAgariHan()
		{
			return mAgariHan;
		}

		public int GetAgariYakuman()
		{
			return mAgariYakuman;
		}

		public void SetSelnolixBetMenuPlayerStatusUpdater(SelnolixBetMenuUpdatePlayerStatusEvent updater)
		{
			mSelnolixBetMenuPlayerStatusUpdater = updater;
		}

		public void UpdateSelnolixBetMenuPlayerStatus(CasinoDisp.Defines.CasinoPlayerStatus playerStatus)
		{
			if (mSelnolixBetMenuPlayerStatusUpdater != null)
			{
				mSelnolixBetMenuPlayerStatusUpdater(playerStatus);
			}
		}

		#endregion
	}
}
