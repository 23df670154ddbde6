/*
 * A menu sequence that lets the player pick a BGM for one round, or for a bulk group, of in-play
 * or riichi music. It holds the selection context, records a sequence name and opens
 * BgmSelectorPageDisp on entry, and forwards update and exit to it. The sequence finishes when a
 * display callback sets next: Back goes to prev, and EquipAfterBack goes to equipAfterPrev. Create
 * wraps the page in menu decorators and passes a factory that rebuilds it with the same arguments.
 */
using System;
using DraveBex;
using Sound;
using NORLATEC;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using DLFileList;

namespace Menu.Item
{
	internal class BgmSelectorPage
		: BackableSequenceBase<MenuSequenceManager>
	{
		// BGMカテゴリの場所
		private ILocation itemLocation;

		// どのカテゴリか
		private ItemCategory itemCategory;

		// 何のBGMか
		private BgmKind bgmKind;

		// 場
		private MahjongDefine.Kaze baKaze;

		// 何局のか
		private int kyoku;

		// 一括設定の設定をしているか
		private MultipleBGM multipleBGM;

		// 持っているアイテム情報
		private MyItemInfo myItemInfo;

		// 表示
		private BgmSelectorPageDisp disp;

		// 次遷移するシーケンス
		private SequenceBase<MenuSequenceManager> next;

		// 前ページ
		private SequenceBase<MenuSequenceManager> prev;
		
		/// <summary>
		/// Sequence returned after an item has been equipped, through EquipAfterBack.
		/// </summary>
		private SequenceBase<MenuSequenceManager> equipAfterPrev;

		/// <summary>
		/// Protected, so pages are built through Create; the owned-item info comes from the parent
		/// manager.
		/// </summary>
		protected BgmSelectorPage( ILocation iLocation, ItemCategory itemCategory, BgmKind in_bgm_kind, MahjongDefine.Kaze in_baKaze, int in_kyoku, MultipleBGM in_multiple_bgm, SequenceBase<MenuSequenceManager> prev, SequenceBase<MenuSequenceManager> equipAfterPrev, MenuSequenceManager parent )
			: base( parent )
		{
			this.prev = prev;
			this.equipAfterPrev = equipAfterPrev;
			this.itemLocation = iLocation;
			this.itemCategory = itemCategory;
			this.bgmKind = in_bgm_kind;
			this.baKaze = in_baKaze;
			this.kyoku = in_kyoku;
			this.multipleBGM = in_multiple_bgm;
			this.myItemInfo = parent.myItemInfo;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// シーケンス記録
			string seq_name = string.Empty;
			// Bulk REACH_DEFAULT with ALL records "REACH_DEFAULT.MULTI_ALL"; single BGM_DEFAULT,
			// Nan, round 1 records "BGM_DEFAULT.SINGLE_Nan_1"; with no bulk setting and Kaze.Max
			// the empty name is still written.
			if ( multipleBGM != MultipleBGM.NONE ) {
				seq_name = String.Format( "{0}.MULTI_{1}", bgmKind, multipleBGM );
			} else if ( baKaze != MahjongDefine.Kaze.Max ) {
				seq_name = String.Format( "{0}.SINGLE_{1}_{2}", bgmKind, baKaze, kyoku );
			}
			Global.GlobalSequenceRecorder.write( seq_name );
			
			// Back and EquipAfterBack are passed as the display's return callbacks.
			disp = new BgmSelectorPageDisp();
			disp.OnInitPage( itemLocation, this.myItemInfo, this.parent.playerInfoWindow,
				itemCategory, bgmKind, baKaze, kyoku, multipleBGM, Back, EquipAfterBack );
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if( disp != null )
			{
				disp.OnUpdate();
			}
		}

		public override void OnExit()
		{
			if( disp != null )
			{
				disp.OnExitPage();
			}

			base.OnExit();
		}

		public override void OnGUI()
		{
			base.OnGUI();
		}

		/// <summary>
		/// Setting next makes IsFinish true and CreateNextSequence return it.
		/// </summary>
		public void Back()
		{
			// BGMカテゴリ選択にもどる
			next = CreatePreviousSequence();
		}
		
		public void EquipAfterBack()
		{
			// アイテムボックスに戻る
			next = CreateEquipAfterPreviousSequence();
		}

		// 次遷移するシーケンスを返す
		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.next;
		}

		// 終了したか
		public override bool IsFinish()
		{
			// Finishes as soon as next is set; if the chosen target is null the page stays open.
			return this.next != null;
		}
		
		// 前のシーケンスを返す
		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return this.prev;
		}
		
		// 前のシーケンスを返す
		public SequenceBase<MenuSequenceManager> CreateEquipAfterPreviousSequence()
		{
			return this.equipAfterPrev;
		}

		public static SequenceBase<MenuSequenceManager> Create( ILocation iLocation, ItemCategory itemCategory, BgmKind in_bgm_kind, MahjongDefine.Kaze in_baKaze, int in_kyoku, MultipleBGM in_multiple_bgm, SequenceBase<MenuSequenceManager> prev, SequenceBase<MenuSequenceManager> equipAfterPrev, MenuSequenceManager parent )
		{
			// The page is wrapped in layered menu decorators, prev is also passed to the download
			// decorator, and the lambda recreates an identical page.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(
					new MainMenuButtonDecorator(
						SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator_MyItem(
							new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
							new BgmSelectorPage( iLocation, itemCategory, in_bgm_kind, in_baKaze, in_kyoku, in_multiple_bgm, prev, equipAfterPrev, parent ), parent ),
						prev, parent ),
					parent )
				, parent )
				, () => Create( iLocation, itemCategory, in_bgm_kind, in_baKaze, in_kyoku, in_multiple_bgm, prev, equipAfterPrev, parent ), parent );
		}
	}
}
