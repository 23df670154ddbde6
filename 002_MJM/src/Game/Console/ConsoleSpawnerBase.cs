/*
 * Builds animation players for the game console screen. The constructor looks up the console's
 * screen manager and its GameObject once, and spawn_parts then creates players from the stored
 * asset set under that manager.
 */
using System;
using UnityEngine;

using DraveBex;


namespace Game.Console
{
	public class ConsoleSpawnerBase
	{
		private GameObject			m_screen_gobj;
		private AEAuthScreenManager 	m_screen_manager;

		private AEAuthFileSet 	m_file_asset;

		/// <summary>
		/// On a null asset or a missing manager or GameObject, the constructor returns early and
		/// leaves the remaining fields null, so every later spawn_parts call returns null.
		/// </summary>
		public ConsoleSpawnerBase( AEAuthFileSet in_auth_asset )
		{
			if( in_auth_asset == null ) {
				return;
			}

			m_file_asset = in_auth_asset;

			{
				m_screen_manager = AEFunctions.GetAEManager( AEScreens.GameConsole );

				if( m_screen_manager == null ) {
					return;
				}

				m_screen_gobj = m_screen_manager.gameObject;

				if( m_screen_gobj == null ) {
					return;
				}
			}

			return;
		}


		public AEPlayer spawn_parts( string in_compo_name )
		{
			if( m_screen_gobj == null ) {
				return	null;
			}

			if( m_screen_manager == null ) {
				return	null;
			}

			AEPlayer play_dat = AEItemCreator.CreateAEPlayar( in_compo_name, m_file_asset, m_screen_manager );

			if( play_dat == null ) {
				return	null;
			}

			play_dat.priority	= 0;

			GameObject par_gobj = play_dat.gameObject;

			// A newly created part is reset to zero local position, identity rotation and unit
			// scale, so it starts exactly on whatever it is attached under.
			if( par_gobj != null ) {
				par_gobj.transform.localPosition	= Vector3.zero;
				par_gobj.transform.localRotation	= Quaternion.identity;
				par_gobj.transform.localScale		= Vector3.one;
			}

			return	play_dat;
		}

		public AEAuthFileSet getFileAsset()
		{
			return	m_file_asset;
		}

		public AEAuthScreenManager getScreenManager()
		{
			return	m_screen_manager;
		}
	}
}
