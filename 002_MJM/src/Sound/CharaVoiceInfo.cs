/*
 * Tracks which voice set each of the four seats should use, loads those voices before a match, and
 * plays per-seat call voices (pon, chi, kan, reach, ron, tsumo) and separate greeting voices.
 * loadAllCharaVoices fills one SeatInfo per seat from the local profile, from other players'
 * versus data or from NPC data, then requests the base voice banks and any SP voice downloads. It
 * also asks the server for the item headers of special characters, and OnReceiveHeader assigns
 * either a plus voice or a default voice set to the seats using them. reqVoice then picks a source
 * per seat by fixed priority. The static greeting part keeps its own state shared across
 * instances: requestLoadGreetingVoice decides and loads a greeting into
 * m_loaded_greeting_voice_info, and requestMatchingGreetingVoice or requestResultGreetingVoice
 * later waits for that result and plays it.
 */
using System.Collections;
using System.Collections.Generic;
using MJM;
using MJM.Network;
using MJM.Network.UserCustomize;
using BribeVex;
using UnityEngine;
using MJM.Item;
using System.Net;
using System.Diagnostics;

namespace Sound
{
public class CharaVoiceInfo
{
	/// <summary>
	/// Creates one SeatInfo per seat, so m_info[i].m_seat equals i; the rest of the class indexes
	/// m_info by seat number directly and loops over seats 0 to 3.
	/// </summary>
	public CharaVoiceInfo()
	{
		for( int i=0; i<m_info.Length; ++i ){
			m_info[i] = new SeatInfo(i);
		}
		
		// Cleared so the first loadAllCharaVoices call on this instance does the work; later calls
		// return at once.
		m_is_voice_load_requested = false;
	}
	
	//==========================================================================
	
	public enum DefaultVoiceType {
		/// <summary>
		/// Unknown is what getDefaultVoiceType returns for any character type without a named
		/// voice, and getAvatarVoiceIdStr sends it to its fallback bank.
		/// </summary>
		Unknown = 0,
		Street,
		Host,
		NiceGray,
		Massive,
		Casual,
		OL,
		Taiku,
		Visual,
		Intell,
		Business,
		Boss,
		Healing,
		Actor,
		Aniki
	};
	
	/// <summary>
	/// Only PON to TSUMO have a suffix in getCharaVoiceSuffix; reqVoice plays nothing for HELLO or
	/// GOODBYE, which the greeting methods play with their own suffixes instead.
	/// </summary>
	public enum VoiceID
	{
		PON,
		CHI,
		KAN,
		REACH,
		RON,
		TSUMO,
		
		HELLO,
		GOODBYE,
	}
	
	/// <summary>
	/// Per-seat voice state. Each extra voice source has an id, nonzero when assigned, and a file
	/// name that is filled once known or loaded; reqVoice uses a source only when both are set,
	/// except plus voices, which block every other source as soon as their id is set.
	/// </summary>
	private class SeatInfo
	{
		public int m_seat;
		public DefaultVoiceType m_voice_type;
		public string m_voice_id_str = string.Empty;
		
		public uint m_sp_chara_item_id;
		public string m_sp_chara_voice_id_str = string.Empty;
		
		public uint m_sp_voice_item_id;
		public string m_sp_voice_id_str = string.Empty;
		
		public uint m_plus_voice_id;
		public string m_plus_voice_id_str = string.Empty;
		
		public SeatInfo( int in_seat )
		{
			m_seat = in_seat;
			clear();
		}
		
		/// <summary>
		/// Resets every source so the seat falls back to the fallback bank; the three set methods
		/// call it first, so a seat only ever carries its latest assignment.
		/// </summary>
		public void clear()
		{
			m_voice_type = DefaultVoiceType.Unknown;
			m_voice_id_str = getAvatarVoiceIdStr( m_voice_type );
			
			m_sp_chara_item_id = 0;
			m_sp_chara_voice_id_str = string.Empty;
			
			m_sp_voice_item_id = 0;
			m_sp_voice_id_str = string.Empty;
			
			m_plus_voice_id = 0;
			m_plus_voice_id_str = string.Empty;
		}
		
		public void setCharacter( CharacterType in_chara_type )
		{
			clear();
			
			m_voice_type = getDefaultVoiceType( in_chara_type );
			m_voice_id_str = getAvatarVoiceIdStr( m_voice_type );
		}
		
		public void setCpuCharacter( NpcManager.NpcData in_npc_data )
		{
			clear();
			
			m_voice_type = DefaultVoiceType.Unknown;
			// CPU players take their voice bank name directly from NPC data, leaving the voice
			// type Unknown.
			m_voice_id_str = in_npc_data.m_cv_id_str;
		}
		
		public void setSpCharacter( uint in_item_id )
		{
			clear();
			
			// Only the item id is stored; the seat keeps the fallback bank until OnReceiveHeader
			// fills m_sp_chara_voice_id_str or m_plus_voice_id from the server's item header.
			m_sp_chara_item_id = in_item_id;
		}
	};
	
	//==========================================================================
	
	public static DefaultVoiceType getDefaultVoiceType( CharacterType in_chara_type )
	{
		// Maps each named character type to the voice type of the same name; Special and every
		// other value give Unknown.
		switch( in_chara_type ){
		case CharacterType.Street:		return DefaultVoiceType.Street;
		case CharacterType.Host:		return DefaultVoiceType.Host;
		case CharacterType.NiceGray:	return DefaultVoiceType.NiceGray;
		case CharacterType.Massive:		return DefaultVoiceType.Massive;
		case CharacterType.Casual:		return DefaultVoiceType.Casual;
		case CharacterType.OL:			return DefaultVoiceType.OL;
		case CharacterType.Taiku:		return DefaultVoiceType.Taiku;
		case CharacterType.Visual:		return DefaultVoiceType.Visual;
		case CharacterType.Intell:		return DefaultVoiceType.Intell;
		case CharacterType.Business:	return DefaultVoiceType.Business;
		case CharacterType.Boss:		return DefaultVoiceType.Boss;
		case CharacterType.Healing:		return DefaultVoiceType.Healing;
		case CharacterType.Actor:		return DefaultVoiceType.Actor;
		case CharacterType.Aniki:		return DefaultVoiceType.Aniki;
		}
		return DefaultVoiceType.Unknown;
	}
	
	/// <summary>
	/// Item id 0 means no special character and leaves the seat unchanged. Each id enters
	/// m_sp_item_id_list once, so two seats with the same special character cause a single header
	/// request at the end of loadAllCharaVoices.
	/// </summary>
	private void setupSpCharacter( int in_seat, uint in_item_id )
	{
		if( in_item_id == 0 ){ return; }
		
		m_info[in_seat].setSpCharacter( in_item_id );
		
		if( m_sp_item_id_list.Contains( in_item_id ) == false ){
			m_sp_item_id_list.Add( in_item_id );
		}
	}
	
	
	/// <summary>
	/// Only records the SP voice id; the download starts later in requestLoadSpVoice, after all
	/// seats are set up. It must run after setCharacter or setupSpCharacter, because their clear()
	/// would otherwise erase the id.
	/// </summary>
	private void setupLoadSpVoice( uint sp_voice_item_id, SeatInfo in_seat_info )
	{
		if( sp_voice_item_id == 0 ){
			return;
		}
		in_seat_info.m_sp_voice_item_id = sp_voice_item_id;
	}
	
	/// <summary>
	/// Starts each SP voice download at most once per id. If the id was already tried, the name is
	/// copied from another occupied seat that already has it; if none has finished yet, nothing is
	/// copied, but the pending load's callback writes the name into every occupied seat with that
	/// id when it completes.
	/// </summary>
	private void requestLoadSpVoice( SeatInfo in_seat_info )
	{
		uint sp_voice_item_id = in_seat_info.m_sp_voice_item_id;
		
		if( sp_voice_item_id == 0 ){
			return;
		}
		
		// Key in m_tried_file_list, prefixed so SP ids cannot collide with plus ids or plain bank
		// names; id 12 gives "sp_12".
		string tried_name = string.Format("sp_{0}", sp_voice_item_id);
		if( m_tried_file_list.Contains(tried_name) ){
			foreach( SeatInfo info in m_info  ){
				if( info.m_seat == in_seat_info.m_seat ){ continue; }
				if( DispManager.isEmptySeat(info.m_seat) ){ continue; }
				
				if( info.m_sp_voice_item_id == sp_voice_item_id &&
					string.IsNullOrEmpty(info.m_sp_voice_id_str) == false )
				{
					m_info[in_seat_info.m_seat].m_sp_voice_id_str = info.m_sp_voice_id_str;
					break;
				}
			}
			return;
		}
		
		// The id is recorded as tried only when a valid voice entry exists for it, so an id
		// without one is checked again on the next call.
		if (CharaVoiceLoader.GetValidVoiceInfo(
			AddonSoundInfo.SoundGroup.SP_VOICE,
			sp_voice_item_id
		) != null)
		{
			m_tried_file_list.Add( tried_name );
			SpVoiceLoader loader = new SpVoiceLoader();
			// Runs when the download ends; on success it writes the loaded name into each occupied
			// seat whose SP id matches, then disposes the loader captured by this closure.
			loader.OnLoadFinished += in_data => {
				if (in_data.IsError) return;
				var key = in_data.RequestName;
				if (string.IsNullOrEmpty(key)) return;
				// 装備中のオブジェクトへ反映
				for (var i = 0 ; i < 4 ; i++) {
					if (DispManager.isEmptySeat(i)) continue;
					if (m_info[i].m_sp_voice_item_id != sp_voice_item_id) continue;
					m_info[i].m_sp_voice_id_str = key;
				}
				loader.Dispose();
				loader = null;
			};
			loader.LoadFromDLResources(sp_voice_item_id);
		}
	}
	
	/// <summary>
	/// Same once-per-id scheme as requestLoadSpVoice, keyed "plus_&lt;id&gt;", with one addition:
	/// each seat that receives a plus voice name is also passed to SetGreetingVoiceInfo, so the
	/// result-scene greeting can choose it.
	/// </summary>
	private void requestLoadPlusVoice( SeatInfo in_seat_info )
	{
		uint plus_voice_id = in_seat_info.m_plus_voice_id;
		
		if( plus_voice_id == 0 ){
			return;
		}
		
		string tried_name = string.Format("plus_{0}", plus_voice_id);
		if( m_tried_file_list.Contains(tried_name) ){
			foreach( SeatInfo info in m_info  ){
				if( info.m_seat == in_seat_info.m_seat ){ continue; }
				if( DispManager.isEmptySeat(info.m_seat) ){ continue; }
				
				if( info.m_plus_voice_id == plus_voice_id &&
					string.IsNullOrEmpty(info.m_plus_voice_id_str) == false )
				{
					m_info[in_seat_info.m_seat].m_plus_voice_id_str = info.m_plus_voice_id_str;
					SetGreetingVoiceInfo( info );
					break;
				}
			}
			return;
		}
		
		if (CharaVoiceLoader.GetValidVoiceInfo(
			AddonSoundInfo.SoundGroup.PLUS_VOICE,
			plus_voice_id
		) != null)
		{
			m_tried_file_list.Add( tried_name );
			PlusVoiceLoader loader = new PlusVoiceLoader();
			loader.OnLoadFinished += in_data => {
				if (in_data.IsError) return;
				var key = in_data.RequestName;
				if (string.IsNullOrEmpty(key)) return;
				// 装備中のオブジェクトへ反映
				for (var i = 0 ; i < 4 ; i++) {
					if (DispManager.isEmptySeat(i)) continue;
					if (m_info[i].m_plus_voice_id != plus_voice_id) continue;
					m_info[i].m_plus_voice_id_str = key;
					SetGreetingVoiceInfo( m_info[i] );
				}
				loader.Dispose();
				loader = null;
			};
			loader.LoadFromDLResources(plus_voice_id);
		}
	}
	
	/// <summary>
	/// Loads a base voice bank from CV_PATH by name, once per name; the name is recorded only when
	/// loadSceneSE reports success, so a failed bank is attempted again on a later call.
	/// </summary>
	private void requestLoadVoice( string in_voice_id_str )
	{
		if( m_tried_file_list.Contains(in_voice_id_str) ){
			return;
		}
		
		if( SoundManager.loadSceneSE( SoundDefines.CV_PATH + "/" + in_voice_id_str ) ){
			m_tried_file_list.Add( in_voice_id_str );
		}
	}
	
	
	/// <summary>
	/// Seat 0 is the local player and seats 1 to 3 are the others. In replay both setup blocks are
	/// skipped, so every seat keeps its constructor defaults. Seat setup must finish before the
	/// load loop below, which reads the bank names and SP ids set here.
	/// </summary>
	public void loadAllCharaVoices()
	{
		if( m_is_voice_load_requested ){
			return;
		}
		
		m_is_voice_load_requested = true;
		
	//-----------------------------------------------------
	//	プレイヤー
		if( SpAPI.IsReplayGSE() ){
		}else if( GameModeUtil.IsOfflineMode() == false ){
			
			// Offline mode skips this block as well, leaving seat 0 on the fallback bank.
			PlayerProfileData profile_data;
			UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out profile_data);
			
			CharacterType chara_type = profile_data.AvatarData.Type;
			
			// A special character gets its voice only once its item header arrives; every other
			// type maps straight to a default voice set.
			if( chara_type == CharacterType.Special ){
				setupSpCharacter( 0, profile_data.AvatarData.CharacterItemID );
			}else{
				m_info[0].setCharacter( chara_type );
			}
			
			// SpVoice
			if( SpVoiceUtil.isEnableOnConfig() ){
				// For the local player only the general SP voice setting is checked; other seats
				// additionally need isOtherEnableOnConfig.
				uint vs_voice_id = profile_data.AvatarData.VoiceItemID;
				if( vs_voice_id != 0 ){
					setupLoadSpVoice( vs_voice_id, m_info[0] );
				}
			}
		}
		
	//-----------------------------------------------------
	//	他プレイヤー
		if( SpAPI.IsReplayGSE() ){
		}else if( GameModeUtil.IsMultiPlay() ){
			for( int i=1; i<4; ++i ){
				if( DispManager.isEmptySeat(i) ){ continue; }
				Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(i);
				if( player == null ){ continue; }
				
				SpAPI.VsPlayerData vs_data;
				SpAPI.GetVsPlayerData( player.playerID, out vs_data );
				
				// The versus data stores the character type as a raw number, cast here to
				// CharacterType.
				CharacterType chara_type = (CharacterType)vs_data.chara_type;
				
				if( chara_type == CharacterType.Special ){
					setupSpCharacter( i, vs_data.chara_item_id );
				}else{
					m_info[i].setCharacter( chara_type );
				}
				
				// SpVoice
				if( SpVoiceUtil.isEnableOnConfig() && SpVoiceUtil.isOtherEnableOnConfig() && vs_data.voice_item_id != 0 ){
					setupLoadSpVoice( vs_data.voice_item_id, m_info[i] );
				}
			}
		}else{
			// Without multiplay the other seats are CPU players, looked up by player id in
			// NpcManager; a seat without NPC data keeps the fallback bank.
			for( int i=1; i<4; ++i ){
				if( DispManager.isEmptySeat(i) ){ continue; }
				Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(i);
				if( player == null ){ continue; }
				
				NpcManager.NpcData npc_data = NpcManager.getNpcData( player.playerID );
				if( npc_data == null ){ continue; }
				
				m_info[i].setCpuCharacter( npc_data );
			}
		}
		
		//-----------------------------------
		// アヴァター音声読み込み(DL含む)
		for( int i=0; i<4; ++i ){
			// Every seat, empty ones included, requests its base bank; repeated names load once
			// through m_tried_file_list, and seats without an SP voice id return at once from
			// requestLoadSpVoice.
			requestLoadVoice( m_info[i].m_voice_id_str );
			requestLoadSpVoice( m_info[i] );
		}
		
		//-----------------------------------
		// SP音声情報
		foreach( uint sp_item_id in m_sp_item_id_list ){
			if( sp_item_id == 0 ){ continue; }
			// Responses arrive asynchronously in OnReceiveHeader, one per distinct special
			// character id.
			ApplicationServerAPI.RequestGetUserItemHeader(sp_item_id, OnReceiveHeader);
		}
	}
	
	/// <summary>
	/// Accepts only a successful OK response describing a special character item with a known
	/// default voice type. For each occupied seat wearing that item that is not yet resolved, it
	/// assigns the plus voice when the item has one and otherwise the item's default voice set;
	/// because resolved seats fail the check, a second response for the same id changes nothing.
	/// </summary>
	private void OnReceiveHeader(
		bool success, HttpStatusCode statusCode, ItemHeader? header
	)
	{
		if( success && statusCode == HttpStatusCode.OK ){
			if( header == null )
				return;
			ItemHeader header_value = (ItemHeader)header;
			
			if( header_value.ID != 0 &&
				header_value.Category == ItemCategory.Character &&
				header_value.CharacterType == CharacterType.Special &&
				header_value.DefaultVoiceType != DefaultVoiceType.Unknown
			){
				for( int i=0; i<4; ++i ){
					if( DispManager.isEmptySeat(i) ){ continue; }
					SeatInfo vinfo = m_info[i];
					
					if( header_value.ID == vinfo.m_sp_chara_item_id &&
						string.IsNullOrEmpty( vinfo.m_sp_chara_voice_id_str ) &&
						vinfo.m_plus_voice_id == 0
					){
						bool is_plus_voice_enable = header_value.IsSpCharPlus;
						uint plus_voice_id = header_value.SpCharPlusVoiceID;
						
						if( is_plus_voice_enable && plus_voice_id != 0 ) {
							// The plus voice id is stored even when settings turn plus voice
							// loading off, so reqVoice finds no plus voice name and the seat stays
							// silent for calls.
							vinfo.m_plus_voice_id = plus_voice_id;
							
							if( PlusVoiceUtil.isEnableOnConfig() == false ){
							}else if( i != 0 && PlusVoiceUtil.isOtherEnableOnConfig() == false ){
							}else{
								requestLoadPlusVoice( vinfo );
							}
						}else{
							// The header's default voice set replaces the seat's fallback bank;
							// reqVoice picks it because m_sp_chara_item_id is nonzero and this
							// name is now set.
							string voice_name = getAvatarVoiceIdStr( header_value.DefaultVoiceType );
							requestLoadVoice( voice_name );
							vinfo.m_sp_chara_voice_id_str = voice_name;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Six voice types have their own bank; Unknown and every other type share the default branch's
	/// bank.
	/// </summary>
	private static string getAvatarVoiceIdStr( DefaultVoiceType in_voice_type )
	{
		switch( in_voice_type )
		{
		case DefaultVoiceType.Host:			return "mjcv_02";
		case DefaultVoiceType.Massive:		return "mjcv_03";
		case DefaultVoiceType.NiceGray:		return "mjcv_14";
		case DefaultVoiceType.Casual:		return "mjcv_21";
		case DefaultVoiceType.OL:			return "mjcv_23";
		case DefaultVoiceType.Street:		return "mjcv_93";
		default:							return "mjcv_80";
		}
	}
	
	
	/// <summary>
	/// Chooses the source by priority: plus voice, then SP voice, then the special character's
	/// default set, then the seat's base bank. The first two play in CHARA_VOICE_SP; the special
	/// character's set keeps CHARA_VOICE but still goes through requestSceneAddonSound because
	/// is_sp_voice stays true. The played name is the bank name plus the call suffix, e.g. a PON
	/// call gives bank name + "_" + CV_PON_SUFFIX.
	/// </summary>
	public void reqVoice( int in_seat, VoiceID in_voice )
	{
		string voice_name = string.Empty;
		var category = SoundManager.SourceCategory.CHARA_VOICE;
		SeatInfo info = m_info[in_seat];
		
		bool is_sp_voice = true;
		
		if( info.m_plus_voice_id != 0 ){
			// A seat with a plus voice id never falls back to another source; it stays silent
			// until the plus voice has loaded, and for seats 1 to 3 also while other players' plus
			// voices are turned off.
			if( string.IsNullOrEmpty( info.m_plus_voice_id_str ) ){ return; }
			if( in_seat != 0 && PlusVoiceUtil.isOtherEnableOnConfig() == false ){ return; }
			
			voice_name = info.m_plus_voice_id_str;
			category = SoundManager.SourceCategory.CHARA_VOICE_SP;
		}
		else
		if( info.m_sp_voice_item_id != 0 && string.IsNullOrEmpty( info.m_sp_voice_id_str ) == false )
		{
			voice_name = info.m_sp_voice_id_str;
			category = SoundManager.SourceCategory.CHARA_VOICE_SP;
		}
		else
		if( info.m_sp_chara_item_id != 0 && string.IsNullOrEmpty( info.m_sp_chara_voice_id_str ) == false )
		{
			voice_name = info.m_sp_chara_voice_id_str;
		}
		else
		{
			voice_name = info.m_voice_id_str;
			is_sp_voice = false;
		}
		
		// HELLO and GOODBYE give an empty suffix, so nothing is played for them.
		string suffix = getCharaVoiceSuffix( in_voice );
		
		if( string.IsNullOrEmpty( suffix ) ){
			return;
		}
		
		if( is_sp_voice ){
			SoundManager.requestSceneAddonSound( voice_name + suffix, category );
		}else{
			SoundManager.requestSceneSE( voice_name + suffix, category );
		}
	}
	
	private static string getCharaVoiceSuffix( VoiceID in_voice )
	{
		string suffix = "_";
		switch( in_voice )
		{
		case VoiceID.PON:		suffix += SoundDefines.CV_PON_SUFFIX;		break;
		case VoiceID.CHI:		suffix += SoundDefines.CV_CHI_SUFFIX;		break;
		case VoiceID.KAN:		suffix += SoundDefines.CV_KAN_SUFFIX;		break;
		case VoiceID.REACH:		suffix += SoundDefines.CV_REACH_SUFFIX;		break;
		case VoiceID.RON:		suffix += SoundDefines.CV_RON_SUFFIX;		break;
		case VoiceID.TSUMO:		suffix += SoundDefines.CV_TSUMO_SUFFIX;		break;
		default:								return string.Empty;
		}
		return suffix;
	}
	
	
	//-------------------------------------------------------------------------
	//	あいさつ音声用情報
	//-------------------------------------------------------------------------
	
	public static void clearGreetingVoiceInfo()
	{
		// Resets the shared greeting state, including the seats recorded for the result scene, so
		// the next greeting request starts from nothing.
		m_is_checking_greeting_voice_info = false;
		m_loaded_greeting_voice_info = null;
		m_result_spseat_info = null;
		m_is_greeting_voice_active = false;
	}
	
	// ロード要求
	public static void requestLoadGreetingVoice()
	{
		requestLoadGreetingVoice_Innner();
	}
	
	/// <summary>
	/// The order lists seat numbers to search, first match wins, when seat 0 may use another seat's
	/// plus voice for the greeting.
	/// </summary>
	public static void requestLoadOrderGreetingVoice(int[] order)
	{
		requestLoadGreetingVoice_Innner(order);
	}
	
	/// <summary>
	/// Decides which item ids drive the greeting and starts decideGreetingVoice. By default these
	/// are the local player's SP voice id and character id. When an order is given, the player has
	/// no SP voice, seats were recorded by SetGreetingVoiceInfo, other players' plus voices are on,
	/// and seat 0 has no loaded plus or SP voice, the character id is taken from the first seat in
	/// order, seat 0 skipped, with a loaded plus voice. The recorded seats are always discarded
	/// afterwards.
	/// </summary>
	private static void requestLoadGreetingVoice_Innner(int[] order = null)
	{
	{
		// 頭出し
		// スワイプで再ロードされた時にメンバが変にならないようにクリアしておいてみる
		m_is_checking_greeting_voice_info = false;
		m_loaded_greeting_voice_info = null;
		m_is_greeting_voice_active = false;
		m_is_greeting_voice_cancelled = false;
	}
		
		PlayerProfileData profile_data;
		UserDataManager.GetData<PlayerProfileData>(
			UserDataType.PlayerProfile, out profile_data
		);
		
		uint voice_item_id = profile_data.AvatarData.VoiceItemID;
		uint chara_item_id = profile_data.AvatarData.CharacterItemID;
		
		// 設置演出中のキャラ音声
		if (order != null && voice_item_id == 0 && m_result_spseat_info != null && PlusVoiceUtil.isOtherEnableOnConfig())
		{
			SeatInfo result_seat_info = m_result_spseat_info[0];
			bool is_plus = (result_seat_info != null && string.IsNullOrEmpty( result_seat_info.m_plus_voice_id_str ) == false);
			bool is_sp = (result_seat_info != null && string.IsNullOrEmpty( result_seat_info.m_sp_voice_id_str ) == false);
			if (!is_plus && !is_sp)
			{
				foreach (int result_seat in order)
				{
					if (result_seat == 0)
						continue;
					SeatInfo result_seat_info2 = m_result_spseat_info[result_seat];
					if (result_seat_info2 != null && string.IsNullOrEmpty(result_seat_info2.m_plus_voice_id_str) == false)
					{
						voice_item_id = 0;
						chara_item_id = result_seat_info2.m_sp_chara_item_id;
						break;
					}
				}
			}
		}

		m_result_spseat_info = null;

		
		
		// ここに来た時点で、もう既に決まっているかも
		if( voice_item_id == 0 && chara_item_id == 0 ){ return; }
		
		// Raised before the coroutine starts, so a play request arriving in between waits for the
		// decision instead of returning at once.
		m_is_checking_greeting_voice_info = true;
		
		GlobalSceneManager.StartGlobalCoroutine(decideGreetingVoice( voice_item_id, chara_item_id ));
	}

	/// <summary>
	/// Stores the given seat into the static m_result_spseat_info, indexed by its seat number, when
	/// the seat is occupied and its player's versus data shows a special character. The array is
	/// created on the first call even if nothing is stored, which is enough for
	/// requestLoadGreetingVoice_Innner to consider it. The parameter named m_info is one SeatInfo,
	/// not the instance array.
	/// </summary>
	private static void SetGreetingVoiceInfo(SeatInfo m_info)
	{
		if (m_result_spseat_info == null)
		{
			m_result_spseat_info = new SeatInfo[4];
		}

		if (DispManager.isEmptySeat(m_info.m_seat))
		{
			return;
		}

		Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(m_info.m_seat);
		if (player == null)
		{
			return;
		}
		SpAPI.VsPlayerData vs_data;
		SpAPI.GetVsPlayerData(player.playerID, out vs_data);
		CharacterType chara_type = (CharacterType)vs_data.chara_type;

		if (chara_type == CharacterType.Special)
		{
			m_result_spseat_info [m_info.m_seat] = m_info;
		}
	}

	// アイテムIDから音声情報決定
	private static IEnumerator decideGreetingVoice( uint in_voice_item_id, uint chara_item_id )
	{
		// A character item with a plus voice takes precedence: once its header shows one,
		// is_decided skips the SP branch even when plus voices are turned off in settings, leaving
		// no greeting. The coroutine yields each frame until the header callback runs, and only
		// then clears m_is_checking_greeting_voice_info, so waiting play requests see that the
		// decision is done.
		bool is_decided = false;
		
		if( chara_item_id != 0 ){
			bool is_waiting = true;
			ApplicationServerAPI.RequestGetUserItemHeader(
				chara_item_id,
				(success, statusCode, header) => {
					// After a play request has timed out and set the cancel flag, a late response
					// starts no load.
					if( success && m_is_greeting_voice_cancelled == false && header != null && header != null ){
						bool is_plus_voice_enable = header.Value.IsSpCharPlus;
						uint plus_voice_id = header.Value.SpCharPlusVoiceID;
						if( is_plus_voice_enable && plus_voice_id != 0 ) {
							is_decided = true;
							if( PlusVoiceUtil.isEnableOnConfig() ){
								m_is_greeting_voice_active = true;
								// PlusVoice情報のロードを開始
								GlobalSceneManager.StartGlobalCoroutine( loadGreetingPlusVoice_Inner( plus_voice_id ) );
							}
						}
					}
					// Cleared for every response, failures included, so the wait loop below ends
					// as soon as the server answers.
					is_waiting = false;
				}
			);
			while( is_waiting ){
				yield return null;
			}
		}
		// チェック終了
		m_is_checking_greeting_voice_info = false;
		
		// PlusVoiceが有効の場合、後続の設定は無効
		if( is_decided ){ yield break; }
		
		// Reached when there was no character id or its header offered no plus voice.
		if( in_voice_item_id != 0 ){
			if( SpVoiceUtil.isEnableOnConfig() ){
				m_is_greeting_voice_active = true;
				// SpVoice情報のロードを開始
				GlobalSceneManager.StartGlobalCoroutine( loadGreetingVoice_Inner( in_voice_item_id ) );
			}
		}
	}
	
	// プラスボイス情報ロード
	private static IEnumerator loadGreetingPlusVoice_Inner( uint in_plus_voice_id )
	{
		// 結果受取用
		m_loaded_greeting_voice_info = new List<CharaVoiceLoadFinishEventArgs>();

		
		// The list created above marks a load as pending: requestLoadedGreetingVoice waits while
		// it exists and is empty. The PLUS_VOICE voice list is loaded first if needed, waiting
		// each frame until it stops loading.
		if(!AddonSoundVoiceListLoader.IsVoiceListLoaded(AddonSoundInfo.SoundGroup.PLUS_VOICE))
		{
			AddonSoundVoiceListLoader.LoadVoiceList(AddonSoundInfo.SoundGroup.PLUS_VOICE);
			while(AddonSoundVoiceListLoader.IsVoiceListLoading(AddonSoundInfo.SoundGroup.PLUS_VOICE))
			{
				yield return null;
			}
		}
		
		//-----------------------------------
		// ロード開始
		PlusVoiceLoader loader = new PlusVoiceLoader();
		// Every finished load, failed or not, is appended so the waiting play request stops
		// waiting; if the list was cleared meanwhile, e.g. by clearGreetingVoiceInfo, the result
		// is dropped.
		loader.OnLoadFinished += in_data =>
		{
			if( m_loaded_greeting_voice_info == null ){
				// 復帰時にNullになってたら、抜ける
			}else{
				m_loaded_greeting_voice_info.Add( in_data );
			}
			loader.Dispose();
			loader = null;
		};
		loader.LoadFromDLResources(in_plus_voice_id);
	}
	
	// Sp音声情報ロード
	private static IEnumerator loadGreetingVoice_Inner( uint in_voice_item_id )
	{
		// 結果受取用
		m_loaded_greeting_voice_info = new List<CharaVoiceLoadFinishEventArgs>();
		
		
		// Same flow as the plus voice load, using the SP_VOICE voice list and SpVoiceLoader.
		if(!AddonSoundVoiceListLoader.IsVoiceListLoaded(AddonSoundInfo.SoundGroup.SP_VOICE))
		{
			AddonSoundVoiceListLoader.LoadVoiceList(AddonSoundInfo.SoundGroup.SP_VOICE);
			while(AddonSoundVoiceListLoader.IsVoiceListLoading(AddonSoundInfo.SoundGroup.SP_VOICE))
			{
				yield return null;
			}
		}
		
		//-----------------------------------
		// ロード開始
		SpVoiceLoader loader = new SpVoiceLoader();
		loader.OnLoadFinished += in_data =>
		{
			if( m_loaded_greeting_voice_info == null ){
				// 復帰時にNullになってたら、抜ける
			}else{
				m_loaded_greeting_voice_info.Add( in_data );
			}
			loader.Dispose();
			loader = null;
		};
		loader.LoadFromDLResources(in_voice_item_id);
	}
	
	
	
	// 対戦シーンに入った時に再生する
	public static void requestMatchingGreetingVoice()
	{
		// Matching-scene greeting: the HELLO suffix with a 1.0 s delay counted from this call,
		// including any time spent waiting for the load.
		GlobalSceneManager.StartGlobalCoroutine(requestLoadedGreetingVoice(SoundDefines.CV_HELLO_SUFFIX, 1.0f));
	}
	
	// リザルトシーンに入った時に再生する
	public static void requestResultGreetingVoice()
	{
		// Result-scene greeting: the GOODBYE suffix with a 1.5 s delay counted the same way.
		GlobalSceneManager.StartGlobalCoroutine(requestLoadedGreetingVoice(SoundDefines.CV_GOODBYE_SUFFIX, 1.5f));
	}
	
	// 現在ロード完了してる音声があれば、即再生。未完の場合ロード状況に応じて、再生/キャンセル
	private static IEnumerator requestLoadedGreetingVoice(string in_suffix_str, float in_delay)
	{
		// 音声情報のチェック中か、再生中か
		if( IsCheckingGreetingVoiceInfo == false && IsGreetingVoiceActive == false ){ yield break; }
		
		// Measures the time spent waiting so it can be subtracted from the requested delay.
		Stopwatch sw = Stopwatch.StartNew();
		//-----------------------------------
		// もし、情報取得中、
		// その場合は3秒まで待ち、それでもチェック中のままなら処理からキャンセルさせる。
		bool is_waited = false;
		// While the decision is pending, waits at most about 3 s; after that the request is marked
		// cancelled so a late header response starts no load, and nothing plays.
		while( IsCheckingGreetingVoiceInfo )
		{
			is_waited = true;
			sw.Stop();
			if(sw.Elapsed.Seconds >= 3)
			{
				m_is_greeting_voice_cancelled = true;
				yield break;
			}
			sw.Start();
			yield return new WaitForEndOfFrame();
		}
		if(is_waited)
		{
			sw.Stop();
			sw.Start();
		}
		// ロード結果取得待ち
		while( m_loaded_greeting_voice_info != null && m_loaded_greeting_voice_info.Count < 1 ){
			yield return new WaitForEndOfFrame();
		}
		sw.Stop();

		// A null list means no greeting load was started or its result was already consumed, so
		// nothing plays.
		if (m_loaded_greeting_voice_info == null) { yield break; }
		var waited_time = sw.ElapsedMilliseconds * 0.001f;
		// Waiting time counts toward the delay: with a 1.5 s delay and 0.4 s spent waiting, the
		// voice starts after 1.1 s; waiting longer than the delay gives 0.
		var delay_time = UnityEngine.Mathf.Max(0f, in_delay - waited_time);
		
		// 次に渡すので、ここでインスタンスは消してしまう
		CharaVoiceLoadFinishEventArgs info = m_loaded_greeting_voice_info[0];
		// Taking the result and clearing the list means each loaded greeting plays at most once.
		m_loaded_greeting_voice_info = null;
		
		//-----------------------------------
		if( info.IsError == false && string.IsNullOrEmpty( info.RequestName ) == false ){
			// m_is_greeting_voice_active stays true until the sound's completion callback runs,
			// and is cleared at once when the load failed.
			SoundManager.requestSceneAddonSound(
				info.RequestName + "_" + in_suffix_str,
				SoundManager.SourceCategory.CHARA_VOICE_SP,
				delay_time,
				() => { m_is_greeting_voice_active = false; }
			);
		}else{
			m_is_greeting_voice_active = false;
		}
	}
	
	// こんにちは/いらっしゃい かさばるので、終了チェック用フラグにする
	public  static bool IsCheckingGreetingVoiceInfo
	{
		get { return m_is_checking_greeting_voice_info; }
	}
	public  static bool IsGreetingVoiceActive { get { return m_is_greeting_voice_active; } }
	
	//-------------------------------------------------------------------------
	
	private bool m_is_voice_load_requested;
	
	/// <summary>
	/// Shared by all instances: true from the start of a greeting load until its playback ends or
	/// the load fails.
	/// </summary>
	private static bool m_is_greeting_voice_active;
	/// <summary>
	/// True while decideGreetingVoice is waiting for the character item header.
	/// </summary>
	private static bool m_is_checking_greeting_voice_info;
	/// <summary>
	/// Null when no greeting load is pending; an empty list means a load is running, and one entry
	/// means it has finished.
	/// </summary>
	private static List<CharaVoiceLoadFinishEventArgs> m_loaded_greeting_voice_info = null;
	/// <summary>
	/// Set when a play request gives up waiting for the decision; reset by each new greeting
	/// request.
	/// </summary>
	private static bool m_is_greeting_voice_cancelled;
	
	private static SeatInfo[] m_result_spseat_info;//リザルト広報演出のため
	    
	/// <summary>
	/// Indexed by seat number 0 to 3; seat 0 is the local player.
	/// </summary>
	private SeatInfo[] m_info = new SeatInfo[4];
	/// <summary>
	/// Bank names and prefixed SP or plus ids already requested, kept together so each load is
	/// requested once.
	/// </summary>
	private List<string> m_tried_file_list = new List<string>();
	
	/// <summary>
	/// Distinct special character item ids collected during loadAllCharaVoices, each used for one
	/// header request.
	/// </summary>
	List<uint> m_sp_item_id_list = new List<uint>();
}
}
