/*
 * Holds a normal and a yakuman win button as two PUSH ActionButtons built at construction, and
 * hands out whichever one the current kind selects. When the add-on check for the current win info
 * succeeds, the yakuman button gets its own compositions; otherwise both share the normal ones.
 * Changing the kind only changes which button the getters return; both buttons stay inactive, as
 * their constructor left them, until a caller activates one.
 */
using System;
using MJM.AgariEffectItem;
using AEU = DraveBex;

namespace Game.Console
{
	/// <summary>
	/// アガリボタンクラス
	/// </summary>
	public class AgariButton : IDisposable
	{
		/// <summary>
		/// ボタン種別
		/// </summary>
		public enum ButtonKind
		{
			Normal,		//通常
			Yakuman,	//役満
		}
		
		ConsoleSpawnerBase _agariSpawner;
		
		ActionButton _normalAgariButton;
		ActionButton _yakumanAgariButton;
		
		ButtonKind _kind;
		
		public AgariButton ( ConsoleSpawnerBase in_agari_spawner )
		{
			_agariSpawner = in_agari_spawner;
			
			bool isChangeFlag = AgariEffectItemLoader.Contents.IsExistAddon( GameConsole.getAgariInfo() );
			
			_normalAgariButton = CreateAgariButton( isChangeFlag, false );
			_yakumanAgariButton = CreateAgariButton( isChangeFlag, true );

			_kind = ButtonKind.Normal;
		}
		
		
		
		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			// Both buttons are disposed and cleared, so afterwards GetCurrentKindActionButton
			// returns null and the static check reports inactive.
			_agariSpawner = null;
			if( _normalAgariButton != null )
			{
				_normalAgariButton.Dispose();
				_normalAgariButton = null;
			}
			if( _yakumanAgariButton != null )
			{
				_yakumanAgariButton.Dispose();
				_yakumanAgariButton = null;
			}
		}
		
		
		/// <summary>
		/// 現在再生させている種別のActionButtonを取得する
		/// </summary>
		/// <returns>現在再生させているActionButton</returns>
		public ActionButton GetCurrentKindActionButton()
		{
			ActionButton retButton = null;
			if( _kind == ButtonKind.Normal )
			{
				retButton = _normalAgariButton;
			}
			else if( _kind == ButtonKind.Yakuman )
			{
				retButton = _yakumanAgariButton;
			}

			return retButton;
		}
		
		/// <summary>
		/// アガリボタンの種別設定
		/// </summary>
		/// <param name="in_kind">種別</param>
		public void SetUseAgariButtonKind( ButtonKind in_kind )
		{
			if( _kind == in_kind )
			{
				return ;
			}
			
			_kind = in_kind;
		}

		/// <summary>
		/// 現在表示されているActionButtonが有効で表示されているかチェックする
		/// </summary>
		/// <returns>
		/// true: 有効
		/// false: 無効
		/// </returns>
		public bool IsActiveToCurrentKindActionButton()
		{
			return ActionButton.isActive( GetCurrentKindActionButton() );
		}

		/// <summary>
		/// 指定したアガリボタンが現在表示しているActionButtonが有効で表示されているかチェックする
		/// </summary>
		/// <param name="in_agari_button">AgariButton</param>
		/// <returns>
		/// true: 有効
		/// false: 無効
		/// </returns>
		public static bool IsActiveToCurrentKindActionButton( AgariButton in_agari_button )
		{
			return (in_agari_button != null) ? in_agari_button.IsActiveToCurrentKindActionButton() : false;
		}
		
		#region
		
		/// <summary>
		/// アガリボタン生成
		/// </summary>
		/// <param name="in_is_change_flag">変更フラグ</param>
		/// <param name="in_is_yakuman_agari_button">役満ボタン生成フラグ</param>
		/// <returns>ActionButton</returns>
		ActionButton CreateAgariButton( bool in_is_change_flag, bool in_is_yakuman_agari_button )
		{
			ActionButton ret;
			
			string loopStr		= string.Empty;
			string pushStr		= string.Empty;
			
			// Without the add-on both buttons use the normal names; the yakuman names are chosen
			// only when the flag is set and the yakuman button is being built.
			if( in_is_change_flag == false )
			{
				loopStr		= "AGARI_LOOP";
				pushStr		= "AGARI_PUSH";
			}
			else
			{
				if( in_is_yakuman_agari_button == false )
				{
					loopStr		= "AGARI_LOOP";
					pushStr		= "AGARI_PUSH";
				}
				else
				{
					loopStr		= "AGARI_YAKUMAN_LOOP";
					pushStr		= "AGARI_YAKUMAN_PUSH";
				}
			}
			
			// Only the ON_LOOP and ON_PUSHED entries are filled, so after its push animation
			// update moves the button to DISABLE, where it stays. Push animation skip is on, so
			// the pushed state jumps to its last frame.
			ret = new ActionButton( ActionButton.Type.PUSH, 
			                       _agariSpawner,
			                       loopStr,						//ループ時のコンポジション
			                       pushStr,					//プッシュ時のコンポジション
			                       string.Empty,						//OFF時追加のコンポジション
			                       string.Empty,						//OFF時プッシュ時のコンポジション
			                       string.Empty,						//ディセーブル時のコンポジション
			                       true );							//プッシュアニメスキップを有効にする
			
			// The anchor is centered before the object is tied to the console's middle-center
			// pivot in the safe area, so the local position set below is measured from that
			// center.
			DraveBex.AEFunctions.SetAnchorPoint( ret.getGameObject(), AEU.LayoutPivot.MiddleCenter );
			
			GameConsole.ConnectToLayoutPivot(
				ret.getGameObject(),
				DraveBex.AEScreens.GameConsole,
				DraveBex.LayoutBase.MIDDLE_CENTER,
				DraveBex.LayoutMode.SAFE_AREA
			);
			
			// Only y is offset, by the negated value; for an offset of 120 the button sits at
			// local y of -120.
			ret.getGameObject().transform.localPosition = new UnityEngine.Vector3(
				0.0f,
				-GameConsole.GetAgariButtonOffsetY(),
				0.0f
			);
			ret.getAEPlayer().priority = 45;
			return ret;
		}
		#endregion
	}
}
