/*
 * Shows a fixed "NO_CARD" animation in place of a card icon, while still meeting the ICardItemIcon
 * contract. It has no card, so CardParam always reads null and its setter discards the value.
 * Resume and SetRenewParam do nothing. Start starts the controller and then snaps, the same order
 * the real icons use.
 */
using UnityEngine;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEU = DraveBex;

namespace MJM.CardItem
{
	public class CardItemIconNoCard : ICardItemIcon
	{
		//ベースの優先度
		public enum Priority
		{
			Base = 0,
			Parts,
		}

		//フィールド変数

		private int					basePriority;
		private	MJM.SequenceAuthController.AuthController	authController = new SequenceAuthController.AuthController();

		//プロパティ
		
		public	CardItemHeader			CardParam
		{
			get { return null; }
			set { return; }
		}

		public	DraveBex.AEPlayer			GetPlayer
		{
			get { return this.authController.authPlayer; }
		}
		
		public	bool					IsVaild
		{
			get { return true; }
		}
		
		
		//コンストラクタ
		
		public	CardItemIconNoCard( int basePriority, AEAuthScreenManager screenManager = null )
		{
			this.basePriority = basePriority;
			SequenceAuthController.AuthParam authParams =
			    new SequenceAuthController.AuthParam("NO_CARD", this.basePriority, AEU.WrapMode.Loop, false, false);
			// No parts are passed, so only the base animation is drawn.
			this.authController.setAuthParams( FileSets.CARD.USERCARD.FileSet, authParams, null,
			                                   this.basePriority + 1, screenManager, isDestroyMaterial:true );
		}
		
		
		//インターフェイス

		public	void	Dispose()
		{
			this.authController.Dispose();
		}
		
		public	void	Start( DraveBex.AEPlayer snapPlayer = null, string snapLayerName = "" )
		{
			this.authController.Start();
			this.Snap( snapPlayer, snapLayerName );
		}
		
		public	void	Resume( CardItemHeader cardParam )
		{
			//何もしない
		}
		
		public	void	Snap( DraveBex.AEPlayer snapPlayer, string snapLayerName )
		{
			// Without a target layer the icon is left where the controller placed it. This differs
			// from the bingo icon, which positions itself in that case.
			if( snapPlayer == null || snapLayerName == string.Empty ) return;
			
			DraveBex.AEFunctions.SnapToAELayer( snapPlayer, snapLayerName, this.authController.authPlayer.gameObject.transform );
		}
		
		public	void	Disp( bool dispFlag)
		{
			authController.Disp( dispFlag );
		}
		
		public	void	SetRenewParam( CardItemHeader renewParam, CardItemIcon.PopScene popScene )
		{
			//何もしない
		}
	}
}
