/*
 * Base for menu screens that draw one base image, a back button and a list of buttons, and finish
 * when any of them sets the next sequence. OnEntry records the screen's main mode type, builds the
 * base image, and wires the back button to the previous sequence and each button to its
 * destination. OnExit disposes all of these. Subclasses supply the composition, file set, label,
 * previous sequence and buttons. IsOpen decides mode availability from the special mode settings
 * and the parent's game mode settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MJM.Network.Playdata;
using Prj;
using AEU = DraveBex;

namespace Menu.Internal
{
	/// <summary>
	/// メニュー画面内の各選択肢をつかさどるクラス
	/// 
	/// かつて一つの画面や情報についても
	/// MenuModeクラスの一つのインナークラスを担っていましたが
	/// それぞれ独立した実装とし切り替えるようにしたクラスになります
	/// 
	/// 
	/// 基本的に各クラスは何かしらのAEで出力されるベース画像を一枚描画することとそれに伴うボタン描画、モード終了、モード変更の挙動を持っています。
	/// 詳しくはアニメリゲーション工程表を参照してください。
	/// </summary>
	internal abstract class MenuNode : MJM.Sequence.SequenceBase<MenuSequenceManager>
	{
		// 生成したボタンが格納されるリスト
		private List<MenuButton> buttons = null;

		// 遷移先SequenceControllerを格納するフィールド
		private MJM.Sequence.SequenceBase<MenuSequenceManager> next = null;

		// ベース画像のプレイヤー
		private DraveBex.AEPlayer baseImage;
		protected abstract DraveBex.FileManage.CompData BaseImageCompName
		{
			get;
		}
		protected abstract AEAuthFileSet BaseImageFileSet
		{
			get;
		}

		// Backボタン
		private AEWidget.LoopPushMarkerButton backButton = null;
		protected abstract string BackButtonLabel
		{
			get;
		}

		public MenuNode(MenuSequenceManager parent) : base(parent)
		{
		}

		protected abstract MJM.Sequence.SequenceBase<MenuSequenceManager> CreatePreviousSequence();

		/// <summary>
		/// 必要に応じてオーバーライドしてください
		/// </summary>
		protected virtual AEWidget.LoopPushMarkerButton CreateBackButton()
		{
			return new MJM.BackButton(BackButtonLabel);
		}

		protected abstract List<MenuButton> CreateButtons(DraveBex.AEPlayer baseImagePlayer);

		public sealed override MJM.Sequence.SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public sealed override bool IsFinish()
		{
			return next != null;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// The main mode type for this node is stored as user data, or removed when this node's
			// type is not in the table.
			var type = getMainModeType();
			if (type.HasValue)
			{
				MJM.UserDataManager.SetData(MJM.UserDataType.EntryMainModeType, type.Value);
			}
			else
			{
				MJM.UserDataManager.RemoveData<MainModeType>(MJM.UserDataType.EntryMainModeType);
			}

			baseImage = CreateBaseImage();

			// The previous sequence is built up front and captured by the listener. When it is
			// null, next becomes logout at once, so IsFinish is already true.
			var previousSequence = CreatePreviousSequence();
			if (previousSequence != null)
			{
				backButton = CreateBackButton();
				backButton.OnPushAnimEnded.AddOnceEventListener(sender =>
				{
					next = previousSequence;
				});
			}
			else
			{
				// ないので、以下のボタン押下時も含めてログアウト処理を行う
				next = new LogoutSequence(parent);
			}

			// ボタンの生成
			buttons = CreateButtons(baseImage);
			// Only buttons with both a push event and a destination get a listener, and each
			// listener overwrites next.
			if (buttons != null)
			{
				for (int i = 0; i < buttons.Count; i++)
				{
					// EventListener登録
					MenuButton btn = buttons[i];
					if (btn != null && btn.OnPush != null && btn.Destination != null)
					{
						btn.OnPush.AddOnceEventListener(sender =>
						{
							next = btn.Destination;
						});
					}
				}
			}
			else
			{
				// ボタンがないので、以下のボタン押下時も含めてログアウト処理を行う
				next = new LogoutSequence(parent);
			}
		}

		public DraveBex.AEPlayer CreateBaseImage()
		{
			// The base image loops at MenuBase priority (1), so buttons at MenuButton priority (2)
			// draw above it.
			var baseImagePlayer = DraveBex.AEItemCreator.CreateAEPlayar(BaseImageCompName, BaseImageFileSet, MenuAEManager.Instance.UserScreenManager);
			baseImagePlayer.wrapMode = AEU.WrapMode.Loop;
			baseImagePlayer.priority = (int)MenuAEManager.Priority.MenuBase;
			baseImagePlayer.Play();
			return baseImagePlayer;
		}

		public override void OnExit()
		{
			base.OnExit();

			// The back button, buttons and base image are disposed and nulled, so a later OnEntry
			// starts from fresh objects.
			if (backButton != null)
			{
				backButton.Dispose();
				backButton = null;
			}

			if (buttons != null)
			{
				buttons.ForEach(btn => { if (btn != null) btn.Dispose(); });
				buttons.Clear();
				buttons = null;
			}

			if (baseImage != null)
			{
				baseImage.Dispose();
				baseImage = null;
			}
		}

		protected void SnapToBaseImage(string layer, UnityEngine.Transform target)
		{
			DraveBex.AEFunctions.SnapToAELayer(baseImage, layer, target);
		}

		// === ゲームモード関連 ===
		// 以下を使用して開放するモードを決めます
		protected bool IsOpen(MJM.GameMode gameMode, MJM.GameModeAttribute gameModeAttr)
		{
			// These two free single modes are open in every case, before any server setting is
			// consulted.
			if (gameMode == MJM.GameMode.FreeSingle4NinTonpu || gameMode == MJM.GameMode.FreeSingle3NinHanchan)
			{
				return true;
			}

			if (MJM.GameModeUtil.IsSpecialMode(gameMode))
			{
				// スペシャルモードの場合は開催中かどうかをサーバからの情報を参照してチェック
				SpecialModeSetting spMode = MJM.UserDataManager.GetData<SpecialModeSetting>(MJM.UserDataType.SpecialModeSettings);
				if (spMode == null)
				{
					return false;
				}

				// 開始にやっていない場合はspMode.ModeDataListにオブジェクト自体が無い
				int Index = Array.FindIndex(spMode.ModeDataList, sp => (sp.Mode == gameMode) && (sp.Attribute == gameModeAttr));

				if (Index < 0)
				{
					return false;
				}
			}

			// The first setting with a matching game mode decides the result. Normal uses IsOpen
			// and SlowGame uses IsOpenSlowTable, while any other attribute, or no matching setting
			// at all, gives closed.
			foreach (GameModeSetting src in parent.gameModeSettings)
			{
				if (src.GameMode == gameMode)
				{
					switch (gameModeAttr)
					{
						case MJM.GameModeAttribute.Normal:
							return src.IsOpen;
						case MJM.GameModeAttribute.SlowGame:
							return src.IsOpenSlowTable;
						default:
							return false;
					}
				}
			}
			return false;
		}

		// === 基本情報の判断用 ===
		protected virtual MainModeType? getMainModeType()
		{
			// Looks up this node's runtime type in the table and returns the first match, so
			// IkkyokuModeMenu, listed twice, resolves to OfficialEventD.
			var tables = from tuple in MainModeTypeTable
						 where tuple.Item1 == GetType()
						 select tuple.Item2;
			return tables.Count() > 0 ? tables.First() : (MainModeType?)null;
		}
		// テーブル内容を追加・変更した場合PlayData.csのMainModeTypeも追加・変更が必要。
		private static readonly Prj.Tuple<Type, MainModeType>[] MainModeTypeTable = {
			TupleUtil.Make(typeof(FreeMultiModeMenu), MainModeType.FreeMulti),
			TupleUtil.Make(typeof(FreeSingleModeMenu), MainModeType.FreeSingle),
			TupleUtil.Make(typeof(FreePVModeMenu), MainModeType.FreePV),
			TupleUtil.Make(typeof(OfficialDaniModeMenu), MainModeType.OfficialDani),
			TupleUtil.Make(typeof(OfficialSpecialModeMenu), MainModeType.OfficialSpecial),
			TupleUtil.Make(typeof(OfficialEventModeMenu), MainModeType.OfficialEvent),
			TupleUtil.Make(typeof(TournamentV2ModeMenu), MainModeType.TournamentV2),
			TupleUtil.Make(typeof(IkkyokuModeMenu), MainModeType.OfficialEventD),
			TupleUtil.Make(typeof(GentenKoubouModeMenu), MainModeType.OfficialEventC),
			TupleUtil.Make(typeof(ChipCompetitionModeMenu), MainModeType.OfficialEventC),
			TupleUtil.Make(typeof(IkkyokuModeMenu), MainModeType.OfficialEventC),
			TupleUtil.Make(typeof(WupChanceModeMenu), MainModeType.OfficialEventC),
			TupleUtil.Make(typeof(YonkyokuModeMenu), MainModeType.OfficialEventC),
			TupleUtil.Make(typeof(SankyokuModeMenu), MainModeType.OfficialEventC),
		};
	}
}
