/*
 * Spawns pai sprites and animated parts onto the game console screen from two asset sets. The
 * constructor builds a sprite database from the first set's "SPRITES" composition and another from
 * the second set's "PAI_URA" composition. It then measures a sample sprite into a size shared by
 * every instance. Both spawn paths send the name "URA" to the second set, with a "PAICOLOR"
 * composition picked by the user's colour id, and any other name to the first set. Each result is
 * anchored, connected to a safe-area layout pivot and placed at the given local offset.
 */
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using SpriteDB = DraveBex.SpriteDB;

namespace Game.Console
{
	public class PaiSpawner2D
	{
		private PaiSpawner2D() {}

		/// <summary>
		/// Each stage needs the previous one. An early return leaves the later fields unset, and
		/// the spawn methods return null while either spawner is null.
		/// </summary>
		public PaiSpawner2D( AEAuthFileSet in_paimoji_asset, AEAuthFileSet in_paicolor_asset )
		{
			m_spawner				= new ConsoleSpawnerBase(in_paimoji_asset);
			if(m_spawner ==  null) return;

			
			using (var sprites = m_spawner.getFileAsset().NewComposition("SPRITES"))
			{
				m_paimoji_spr_db = new SpriteDB.SpriteDB(sprites);
				if (m_paimoji_spr_db == null) return;
			}

			m_spawner_paicolor		= new ConsoleSpawnerBase(in_paicolor_asset);
			if(m_spawner_paicolor ==  null) return;


			using (var sprites_paicolor = m_spawner_paicolor.getFileAsset().NewComposition("PAI_URA"))
			{
				m_paicolor_spr_db = new SpriteDB.SpriteDB(sprites_paicolor);
				if (m_paicolor_spr_db == null) return;
			}

			// The sample sprite exists only so its content size can be read, and it is destroyed
			// straight after, so construction leaves no visible object.
			var paimoji = m_paimoji_spr_db.CreateSprite("PN_MAN_1", m_spawner.getScreenManager());
			if (paimoji == null) return;

			// This writes the static size, so the latest successful construction sets the value
			// that every instance and getDefaultPaiSize report.
			m_pai_size.x = paimoji.contentSize.x;
			m_pai_size.y = paimoji.contentSize.y;
			GameObject.Destroy(paimoji.gameObject);
		}

		public static Vector2 getDefaultPaiSize()
		{
			return m_pai_size;
		}

		/// <summary>
		/// Converts the number to its sprite name through PaiData, spawns that sprite with the
		/// placement rules of spawn_sprite_parts and pairs it with the number in a Pai2D. Returns
		/// null if the sprite can't be created.
		/// </summary>
		public Pai2D	spawn(
			MJM.PaiNum		in_painum ,
			Vector2	in_pos2d,
			int			in_priority		= 10,
			LayoutPivot	in_anchor		= LayoutPivot.TopLeft,
			LayoutBase in_layout		= LayoutBase.TOP_LEFT)
		{
			string paiName = MJM.PaiData.PaiNumToString(in_painum);

			var sp = spawn_sprite_parts(paiName, in_pos2d, in_priority, in_anchor, in_layout);
			if(sp == null) return null;

			Pai2D pp	= new Pai2D(sp, in_painum);

			return pp;

		}


		/// <summary>
		/// Unlike spawn_sprite_parts, this creates a player that is set to loop but left paused, so
		/// it shows its current frame until a caller plays it.
		/// </summary>
		public AEPlayer spawn_parts(
			string			in_comp_name,
			Vector2			in_pos2d,
			int				in_priority		= 10,
			LayoutPivot		in_anchor		= LayoutPivot.TopLeft,
			LayoutBase		in_layout		= LayoutBase.TOP_LEFT)
		{
			if(m_spawner ==  null)				return null;
			if(m_spawner_paicolor ==  null)		return null;

			AEPlayer ap = null;

			if (in_comp_name == PAICOLOR_COMP_NAME)
			{
				ap = m_spawner_paicolor.spawn_parts(GetPaiColorCompName(GetPaiColorId()));
			}
			else
			{
				ap = m_spawner.spawn_parts(in_comp_name);
			}

			if(ap == null)		return null;
			
			ap.priority		= in_priority;
			ap.wrapMode		= AEU.WrapMode.Loop;
			ap.Pause();

			var obj = ap.gameObject;
			AEFunctions.SetAnchorPoint(obj, in_anchor);
			GameConsole.ConnectToLayoutPivot(obj, AEScreens.GameConsole, in_layout, LayoutMode.SAFE_AREA);
			obj.transform.localPosition = new Vector3(in_pos2d.x, in_pos2d.y, 0);

			return ap;

		}


		public AESprite	spawn_sprite_parts(
			string			in_comp_name,
			Vector2			in_pos2d,
			int				in_priority		= 10,
			LayoutPivot		in_anchor		= LayoutPivot.TopLeft, 
			LayoutBase		in_layout		= LayoutBase.TOP_LEFT)
		{
			if(m_spawner ==  null) 	return null;
			if(m_spawner_paicolor ==  null)		return null;

			AESprite sp = null;
			// The colour id is read on every call, so a change to the stored id takes effect on
			// the next spawn.
			if (in_comp_name == PAICOLOR_COMP_NAME)
			{
				sp = m_paicolor_spr_db.CreateSprite(GetPaiColorCompName(GetPaiColorId()), m_spawner_paicolor.getScreenManager());
			}else{
				sp = m_paimoji_spr_db.CreateSprite(in_comp_name, m_spawner.getScreenManager());
			}

			if (sp == null) return null;

			sp.priority = in_priority;
			var obj = sp.gameObject;
			AEFunctions.SetAnchorPoint(obj, in_anchor);

			GameConsole.ConnectToLayoutPivot(obj, AEScreens.GameConsole, in_layout, LayoutMode.SAFE_AREA);
			obj.transform.localPosition = new Vector3(in_pos2d.x, in_pos2d.y, 0);
			

			return sp;

		}

		/// <summary>
		/// Pads the id to at least two digits: id 3 gives "PAICOLOR03", and id 12 gives
		/// "PAICOLOR12".
		/// </summary>
		private string GetPaiColorCompName(int paicolorId)
		{
			return string.Format("{0}{1:D2}", PAICOLOR_URA_COMP_NAME, paicolorId);	
		}

		/// <summary>
		/// The result is 0 in offline mode and whenever the stored value can't be read, so only a
		/// successful online lookup yields another id.
		/// </summary>
		private int GetPaiColorId()
		{
			int paiColorId;
			if (MJM.GameModeUtil.IsOfflineMode())
			{
				paiColorId = 0;
			}
			else if (
				!MJM.UserDataManager.GetData<int>(MJM.UserDataType.PaiColorID, out paiColorId))
			{
				paiColorId = 0;
			}

				

			return paiColorId;
		}

		private SpriteDB.SpriteDB			m_paimoji_spr_db;
		private SpriteDB.SpriteDB			m_paicolor_spr_db;
		private ConsoleSpawnerBase			m_spawner;
		private ConsoleSpawnerBase			m_spawner_paicolor;

		/// <summary>
		/// Returned by getDefaultPaiSize until a constructor has measured the sample sprite.
		/// </summary>
		private static Vector2	m_pai_size		= new Vector2(68f, 92f);

		private static readonly string PAICOLOR_COMP_NAME = "URA";
		private static readonly string PAICOLOR_URA_COMP_NAME = "PAICOLOR";
	}
}
