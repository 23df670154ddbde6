/*
 * Fallback treasure display for types with no dedicated class. It wraps a paused AE player for the
 * UNKNOWN treasure-box composition behind ITreasureProperty. Name, visibility, priority, game
 * object and transform all pass straight through to that player. The property is ready as soon as
 * it is constructed, and SetTexture has no effect. Dispose releases the player once.
 */
using UnityEngine;

using AEU = DraveBex;

namespace MJM.Item.Treasure.TreasureProperty
{
	public class PropertyUnknown : ITreasureProperty
	{
		public PropertyUnknown( int priority, AEAuthScreenManager aeManager )
		{
			aePlayer = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.UNKNOWN, aeManager );
			aePlayer.priority = priority;
			// The player is paused right after creation. Readiness is set immediately because
			// nothing else is loaded here.
			aePlayer.Pause();

			isReady = true;
		}

		public string name
		{
			get
			{
				return aePlayer.name;
			}
			set
			{
				aePlayer.name = value;
			}
		}
		
		public bool Visible
		{
			get
			{
				return aePlayer.videoActive;
			}
			set
			{
				aePlayer.videoActive = value;
			}
		}

		public int Priority
		{
			get
			{
				return aePlayer.priority;
			}
			set
			{
				aePlayer.priority = value;
			}
		}

		/// <summary>
		/// リソース(フォント、フィルタ)が取得出来ているか
		/// </summary>
		public virtual bool IsReady
		{
			get
			{
				return isReady;
			}
		}

		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
		}

		public GameObject gameObject
		{
			get
			{
				return aePlayer.gameObject;
			}
		}

		public Transform transform
		{
			get
			{
				return aePlayer.transform;
			}
		}

		public AEU.SpriteBase aeItem
		{
			get
			{
				return aePlayer;
			}
		}

		/// <summary>
		/// AEプロパティのリソースを破棄
		/// </summary>
		public void Dispose()
		{
			// This guard makes repeated Dispose calls return without touching the player again.
			if ( isDisposed )
			{
				return;
			}

			if ( aePlayer != null )
			{
				aePlayer.Dispose();
				aePlayer = null;
			}

			isDisposed = true;
		}

		/// <summary>
		/// Does nothing; this property type ignores the texture.
		/// </summary>
		public void SetTexture( Texture texture )
		{
		}

		/// <summary>
		/// The single player that every accessor and Dispose act on; it is null after Dispose.
		/// </summary>
		AEU.AEPlayer	aePlayer;
		bool			isReady;
		bool			isDisposed;
	}
}
