/*
 * Draws a bingo card icon: a base animation picked from the card's rarity or the gray icon types,
 * nine box parts for the 3x3 grid, and one layout part used only for positioning. The constructor
 * builds the part lists and hands them to the AuthController. Start must come next, because the
 * layers it edits exist only after the controller starts. Resume and SetRenewParam swap in a new
 * card and refresh only the filled boxes and the BINGO layer. Every public step first checks that
 * the current card really is a CardItemBingo.
 */
using UnityEngine;
using System.Collections.Generic;

using DraveBex;
using FileSets = DraveBex.FileSets;
using AEU = DraveBex;

namespace MJM.CardItem
{
	public class CardItemIconBingo : ICardItemIcon
	{
		//ベースの優先度
		private enum Priority
		{
			Base = 0,
			Parts,
		}
		
		//フィールド変数

		private int					basePriority;
		/// <summary>
		/// Decides the gray versus normal art and whether the mode and game-count text and the logo
		/// are shown.
		/// </summary>
		private IconType			iconType;
		
		private	MJM.SequenceAuthController.AuthController	authController = new SequenceAuthController.AuthController();
		/// <summary>
		/// Indexes 0 to 8 hold the nine grid boxes in cell order, and index 9 holds layoutParam.
		/// partsSnapTagList keeps the same order, so both lists must always grow together.
		/// </summary>
		private	List<SequenceAuthController.AuthParam>		partsAuthList = new List<SequenceAuthController.AuthParam>();
		private	List<string>								partsSnapTagList = new List<string>();
		/// <summary>
		/// The layout part is requested only briefly in Snap to read the card's position, then
		/// destroyed.
		/// </summary>
		private	SequenceAuthController.AuthParam			layoutParam =
			new SequenceAuthController.AuthParam( FileSets.CARD.USERCARD.CompList.GAME_LAYOUT, AEU.WrapMode.Loop, false, false );
		
		
		//コンストラクタ
		
		public	CardItemIconBingo( CardItemHeader cardParam, int basePriority, IconType iconType,
		                           AEAuthScreenManager screenManager = null )
		{
			this.CardParam = cardParam;
			this.basePriority = basePriority;
			this.iconType = iconType;
			
			// Runs after the fields are set, because initCardAuth reads iconType and the card.
			this.initCardAuth( screenManager );
		}
		
		
		//プロパティ
		
		public	CardItemHeader			CardParam
		{
			get;
			set;
		}

		public	DraveBex.AEPlayer			GetPlayer
		{
			get { return this.authController.authPlayer; }
		}
		
		public	bool					IsVaild
		{
			get
			{
				if( this.CardParam == null ) return false;
				if( this.CardParam.Type == CardType.Bingo &&
					this.CardParam as CardItemBingo != null ) return true;
				
				return false;
			}
		}

		private CardItemBingo	bingoParam
		{
			get
			{
				if( this.IsVaild == false ) return null;
				return this.CardParam as CardItemBingo;
			}
		}
		
		
		//インターフェイス

		public	void	Dispose()
		{
			this.authController.Dispose();
		}
		
		/// <summary>
		/// The controller is started first, since Snap and the layer and text helpers all use its
		/// player.
		/// </summary>
		public	void	Start( DraveBex.AEPlayer snapPlayer = null, string snapLayerName = "" )
		{
			if( this.IsVaild == false ) return;

			this.authController.Start();
			this.Snap( snapPlayer, snapLayerName );

			this.logoDisp();
			this.completeDisp( this.bingoParam );
			this.requestBoxParts( this.bingoParam );
			this.setTextLayert( this.authController.authPlayer, this.bingoParam );
		}

		public	void	Resume( CardItemHeader cardParam )
		{
			// Validity is checked on the card held now, before the new one is stored.
			if( this.IsVaild == false ) return;

			this.CardParam = cardParam;

			this.requestBoxParts( this.bingoParam );
			this.completeDisp( this.bingoParam );
		}
		
		public	void	Snap( DraveBex.AEPlayer snapPlayer, string snapLayerName )
		{
			if( this.IsVaild == false ) return;
			
			// With no target layer, the card positions itself. It requests the layout part, moves
			// to its BINGOCARD__POS layer, adjusts X for the safe area, and then drops the part
			// again.
			if( snapPlayer == null || snapLayerName == string.Empty )
			{
				DraveBex.AEFunctions.SetAnchorPoint( authController.authPlayer.gameObject, AEU.LayoutPivot.MiddleCenter );
				
				DraveBex.AEPlayer player = authController.requestAuthParts( FileSets.CARD.USERCARD.CompList.GAME_LAYOUT, string.Empty,
				                                                                SequenceAuthController.SnapMode.None );
				if( player != null )
				{
					DraveBex.AEFunctions.SnapToAELayer( player, "BINGOCARD__POS", this.authController.authPlayer.gameObject.transform );
					ScreenUtil.adjustForSafeArea_posX( this.authController.authPlayer.gameObject );
				}
				
				authController.destroyAuthParts( FileSets.CARD.USERCARD.CompList.GAME_LAYOUT, string.Empty );
			}
			else
			{
				// Otherwise the icon's player is snapped to the caller's layer.
				DraveBex.AEFunctions.SnapToAELayer( snapPlayer, snapLayerName, this.authController.authPlayer );
			}
		}
		
		public	void	Disp( bool dispFlag)
		{
			authController.Disp( dispFlag );
		}

		public	void	SetRenewParam( CardItemHeader renewParam, CardItemIcon.PopScene popScene )
		{
			if(  this.IsVaild == false ) return;
			// A new card of a different type is ignored, so the box layout built in the
			// constructor stays consistent.
			if( this.CardParam.Type != renewParam.Type ) return;
			
			this.CardParam = renewParam;
			
			this.requestBoxParts( this.bingoParam );
			this.completeDisp( this.bingoParam );
		}
		
		
		////////////////////////////////////////////////////////////////////////
		//プライベートメソッド
		
		//BINGO完了時の洋服の切り替え
		private	void	completeDisp( CardItemBingo bingoCard )
		{
			if( this.IsVaild == false ) return;
			if( this.authController.authPlayer == null ) return;
			
			// The BINGO layer is shown only while IsPerfectNow is true, and hidden otherwise.
			bool dispFlag = bingoCard.IsPerfectNow;
			AE.ILayer bingoLayer = DraveBex.AEFunctions.FindLayer( this.authController.authPlayer, "BINGO" );	
			if( bingoLayer != null ) this.authController.setVisibleLayer( bingoLayer, dispFlag );
	
		}
		
		//認証の初期化
		private	void	initCardAuth( AEAuthScreenManager screenManager )
		{
			// An invalid card keeps the NO_CARD base and gets no parts, so the part lists stay
			// empty.
			string auth = "NO_CARD";
			
			if( this.IsVaild )
			{
				//パーツの認証準備
				this.makeBingoParts( this.bingoParam );

				// Gray icon types use the gray base whatever the rarity.
				if (this.iconType == IconType.GameGray || this.iconType == IconType.ResultGray ) auth = FileSets.CARD.USERCARD.CompList.BINGO_GRAY;
				else
				{
					Item.ItemRarity rarity = this.bingoParam.Rarity;
					// baseAuthNameList is an instance field initializer, so it is already filled
					// before this constructor-time call. The rarity is used directly as an index;
					// for example, rarity value 3 selects BINGO_SILVER and 4 selects BINGO_GOLD.
					auth = this.baseAuthNameList[(int)rarity];
				}
				
				// The layout part is added after makeBingoParts, which puts it at index 9, past
				// the nine boxes that requestBoxParts reads.
				this.partsAuthList.Add( this.layoutParam );
				this.partsSnapTagList.Add( string.Empty );
			}
			
			//ベース認証物
			SequenceAuthController.AuthParam baseParam = new SequenceAuthController.AuthParam( auth, this.basePriority, AEU.WrapMode.Loop, false, false );
			// The parts are given basePriority + 1 so they draw above the base.
			this.authController.setAuthParams( FileSets.CARD.USERCARD.FileSet, baseParam, this.partsAuthList.ToArray(),
											   this.basePriority + 1, screenManager, isDestroyMaterial:true );
		}

		//BINGOカードの中身の認証リクエスト
		string[]	baseAuthNameList = { FileSets.CARD.USERCARD.CompList.NO_CARD, FileSets.CARD.USERCARD.CompList.BINGO_NORMAL,
									 FileSets.CARD.USERCARD.CompList.BINGO_NORMAL, FileSets.CARD.USERCARD.CompList.BINGO_SILVER,
									 FileSets.CARD.USERCARD.CompList.BINGO_GOLD };
		
		/// <summary>
		/// Cell order follows ContIndexToHW, and each cell's part tag is derived from its row and
		/// column.
		/// </summary>
		private	void	makeBingoParts( CardItemBingo bingoCard )
		{
			for( int i = 0; i < 9; i++ )
			{
				Vector2 hw = bingoCard.ContIndexToHW(i);
				
				string auth = FileSets.CARD.USERCARD.CompList.BINGO_CLEAR;
				if (this.iconType == IconType.GameGray || this.iconType == IconType.ResultGray ) auth = FileSets.CARD.USERCARD.CompList.BINGO_CLEAR_GRAY;
				// A cell whose data is 2000 gets the star art instead of the clear art, in gray or
				// normal form.
				if( bingoCard.GetData((int)hw.y, (int)hw.x) == 2000 )
				{
					auth = FileSets.CARD.USERCARD.CompList.BINGO_STAR;
					if (this.iconType == IconType.GameGray || this.iconType == IconType.ResultGray ) auth = FileSets.CARD.USERCARD.CompList.BINGO_STAR_GRAY;
				}
				
				// The tag is one-based; for example, a cell at y 0 and x 2 gives "BINGO_1_3__POS".
				string tag = string.Format("BINGO_{0}_{1}__POS", (int)hw.y + 1, (int)hw.x + 1);
				
				SequenceAuthController.AuthParam authParams =
				    new SequenceAuthController.AuthParam(auth, this.basePriority + 1, AEU.WrapMode.Loop, false, true);
				
				this.partsAuthList.Add( authParams );
				this.partsSnapTagList.Add( tag );
			}
		}

		//BINGOの各BOXの認証物の表示をリクエスト
		private	void	requestBoxParts( CardItemBingo bingoCard )
		{
			// Requires the nine box entries from makeBingoParts. Only filled cells are requested,
			// and a cell that already has a player is skipped, so repeat calls add only newly
			// filled boxes.
			for( int i = 0; i < 9; i++ )
			{
				string authName = this.partsAuthList[i].authCompName;
				string snapTag = this.partsSnapTagList[i];
				
				if( bingoCard.IsFillAll(i) )
				{
					DraveBex.AEPlayer player = authController.getAuthPartsPlayer(authName, snapTag);
					if( player != null ) continue; //すでにリクエスト済み
					
					this.authController.requestAuthParts( authName, snapTag, SequenceAuthController.SnapMode.None );
				}
			}
		}
		
		//ゲームモードのテキストをセット
		private	void	setTextLayert( DraveBex.AEPlayer player, CardItemBingo bingoCard )
		{
			
			// For example, UsedGameNum 2 and BaseGameNum 5 give "試合数2/5".
			string baseNameSiAi = string.Format("試合数{0}/{1}", bingoCard.UsedGameNum, bingoCard.BaseGameNum);
			
			string[] basenameMode = { string.Empty, "公式東風", "公式三麻" };
			// The TargetMode integer indexes this array, so index 0 gives an empty label.
			string baseNameMode = basenameMode[ (int)bingoCard.Mode ];
			
			// Only the Game icon type shows the mode and game-count text; other types clear both.
			if( this.iconType != IconType.Game )
			{
				baseNameMode = string.Empty;
				baseNameSiAi = string.Empty;
			}
			
			player.FindTextLayer( "MODE__TEXT" ).Text = baseNameMode;
			player.FindTextLayer( "SIAI__TEXT" ).Text = baseNameSiAi;
		}

		//BINGOカードの「BINGO」ロゴの表示非表示
		private void	logoDisp()
		{
			if( this.authController.authPlayer == null ) return;
			AE.ILayer bingoLayer = DraveBex.AEFunctions.FindLayer( this.authController.authPlayer, "BINGO_LOGO" );	
			// The logo stays visible only for the Game icon type.
			if( bingoLayer != null && this.iconType != IconType.Game ) this.authController.setVisibleLayer( bingoLayer, false );
		}
	}
}
