/*
 * Builds the bingo card's info panel: a single INFO animation whose title, mode, difficulty pips
 * and game count are filled in from the card. The constructor sets up the animation only when the
 * card is a CardItemBingo. Start then starts the controller, writes each text and layer, and snaps
 * last. SetRenewParam only stores a new card of the same type and redraws nothing, so the panel
 * keeps showing what Start wrote.
 */
using UnityEngine;

using DraveBex;
using FileSets = DraveBex.FileSets;
using AEU = DraveBex;

namespace MJM.CardItem
{
	public class CardItemInfoBingo : ICardItemInfo
	{
		//ベースの優先度
		private enum Priority
		{
			Base = 0,
		};
		
		//Bingoは1枚で5戦使える
		private const int bingoPlayCount = 5;
		/// <summary>
		/// Maximum title width before the text is squeezed horizontally.
		/// </summary>
		private const int titleWidth = 180;
		
		//フィールド変数
		
		private int		basePriority;
		private MJM.SequenceAuthController.AuthController	authController = new MJM.SequenceAuthController.AuthController();

		//プロパティ
		
		public	CardItemHeader		CardParam
		{
			get;
			set;
		}
		
		
		public	DraveBex.AEPlayer		GetPlayer
		{
			get { return this.authController.authPlayer; }	
		}
		
		public	bool	IsVaild
		{
			get
			{
				if( this.CardParam == null ) return false;
				if( this.CardParam.Type == CardType.Bingo &&
				    this.CardParam as CardItemBingo != null ) return true;
				
				return false;
			}
		}

		private	CardItemBingo	bingoParam
		{
			get
			{
				if( this.IsVaild == false ) return null;
				return this.CardParam as CardItemBingo;
			}
		}
		
		
		//コンストラクタ
		
		public	CardItemInfoBingo( CardItemHeader cardParam, int priority,
		                            AEAuthScreenManager screenManager = null )
		{
			this.CardParam = cardParam;
			
			this.basePriority = priority;

			// An invalid card skips the animation setup, and Start and Snap then return early for
			// the same reason.
			if( this.IsVaild == false ) return ;
		
			this.initCardAuth( screenManager );
		}
		
		
		//インターフェイス
		
		public	void	Dispose()
		{
			this.authController.Dispose();
		}
		
		public	void	Start( DraveBex.AEPlayer snapPlayer = null, string snapLayerName = "" )
		{
			if( this.IsVaild == false ) return;
			
			// Must run before the setters, which all read layers from the started player.
			this.authController.Start();

			this.setTitle( this.bingoParam.ShortName );
			this.setMode( this.bingoParam.Mode );
			this.setDifficulity( this.bingoParam.Difficulty );
			this.setPlayCount( this.bingoParam.UsedGameNum, this.bingoParam.BaseGameNum );

			// Snapping comes after the content is filled in; it returns early when no target layer
			// is given.
			this.Snap( snapPlayer, snapLayerName );
		}
		
		public	void	Snap( DraveBex.AEPlayer snapPlayer, string snapLayerName )
		{
			if( this.IsVaild == false ) return;
			if( snapPlayer == null || snapLayerName == string.Empty ) return;
			
			DraveBex.AEFunctions.SnapToAELayer( snapPlayer, snapLayerName, this.authController.authPlayer.gameObject.transform );
		}

		public	void	Disp( bool dispFlag )
		{
			this.authController.Disp( dispFlag );
		}

		public	void	SetRenewParam( CardItemHeader renewParam )
		{
			if(  this.IsVaild == false ) return;
			if( this.CardParam.Type != renewParam.Type ) return;
			
			this.CardParam = renewParam;
		}
		
		
		/////////////////////////////////////////////////////////////////////////
		//プライベートメソッド
		
		//認証の初期化
		private	void	initCardAuth( AEAuthScreenManager screenManager )
		{
			SequenceAuthController.AuthParam baseParam = new SequenceAuthController.AuthParam(
			    FileSets.CARD.INFO.CompList.BINGO, this.basePriority, AEU.WrapMode.Loop, false, false );
			// No parts are passed, so only the base INFO animation is drawn.
			this.authController.setAuthParams( FileSets.CARD.INFO.FileSet, baseParam, null,
			                                   this.basePriority, screenManager, isDestroyMaterial:true );
		}

		private	void	setTitle( string title )
		{
			AEWidget.Footage.FontFootage fontFootage = this.authController.authPlayer.FindTextLayerByPath( "TITLE__TEXT" );

			if( fontFootage == null ) return;

			fontFootage.Text = title;
			
			// Text wider than titleWidth is scaled on X by titleWidth divided by its width to fit.
			// Narrower text is reset to scale 1, clearing any earlier squeeze.
			if( fontFootage.Width > titleWidth )
			{
				float scaleRatio = titleWidth / fontFootage.Width;
				fontFootage.Layer.scaleX = scaleRatio;
			}
			else
			{
				fontFootage.Layer.scaleX = 1f;
			}
		}

		private	void	setMode( TargetMode mode )
		{
			AE.ILayer tonpuLayer = DraveBex.AEFunctions.FindLayerByPath( this.authController.authPlayer.composition, "GAMEMODE/MODE/TONPU" );
			AE.ILayer sanmaLayer = DraveBex.AEFunctions.FindLayerByPath( this.authController.authPlayer.composition, "GAMEMODE/MODE/SANMA" );
			
			// Exactly one of the TONPU and SANMA layers is shown for the two official modes.
			if( mode == TargetMode.OfficialTonpu )
			{
				this.authController.setVisibleLayer( tonpuLayer, true );
				this.authController.setVisibleLayer( sanmaLayer, false );
			}
			else if( mode == TargetMode.OfficialSanma )
			{
				this.authController.setVisibleLayer( tonpuLayer, false );
				this.authController.setVisibleLayer( sanmaLayer, true );
			}
			else
			{
				// Any other mode takes this branch instead of choosing between the two layers.
				DraveBex.AEFunctions.SetVisibleLayer( this.authController.authPlayer, string.Empty, true );
			}
		}
		
		private	void	setPlayCount( int usedGameNum, int baseGameNum )
		{
			AEWidget.Footage.FontFootage fontFootage = this.authController.authPlayer.FindTextLayerByPath( "PLAYCOUNT_OVER_5/PLAYCOUNT__TEXT" );
			if( fontFootage == null ) return;

			// For example, 3 used of 5 gives "3/5". Nothing is written if the layer path is
			// missing.
			fontFootage.Text = string.Format ("{0}/{1}", usedGameNum, baseGameNum);
		}
		
		private	void	setDifficulity( CardDifficulty difficulity )
		{
			// Each pip layer is named by the enum's integer value. Pips up to and including the
			// card's difficulty are shown, higher ones are hidden, and missing layers are skipped.
			for( CardDifficulty i = CardDifficulty._1; i <= CardDifficulty._5; i++ )
			{
				int pip = (int)i;
				string layerPath = "DIFFICULTY/NUM/" + pip.ToString();
				AE.ILayer layer = DraveBex.AEFunctions.FindLayerByPath( this.authController.authPlayer.composition, layerPath );
				
				if( layer != null )
				{
					if( i <= difficulity ) this.authController.setVisibleLayer( layer, true );
					else                   this.authController.setVisibleLayer( layer, false );
				}
			}
		}
	}
}
