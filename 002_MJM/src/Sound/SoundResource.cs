/*
 * Keeps loaded AudioClips in a list and a name-to-index dictionary, so clips can be looked up by
 * asset name. Every add method registers a name once, and the first clip loaded under a name wins.
 * Disposing one sound empties its list slot instead of removing it, so the indices of the other
 * clips stay valid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sound {
	public class SoundResource {
		public SoundResource() {
			m_clips = new List<AudioClip>();
			m_dict = new Dictionary<string, int>();
		}


		/// <summary>
		/// Returns false only when LoadAll gives null. Assets that are not AudioClips and names
		/// already registered are skipped without error.
		/// </summary>
		public bool addPathSounds( string in_load_path ) {
			UnityEngine.Object[] obj_clips = Resources.LoadAll( in_load_path );
			if( obj_clips == null ) {
				return false;
			}

			for( int i = 0; i < obj_clips.Length; ++i ) {
				AudioClip clip = obj_clips[ i ] as AudioClip;

				if( clip == null ) {
					continue;
				}
				if( m_dict.ContainsKey( obj_clips[ i ].name ) ) {
					continue;
				}

				m_clips.Add( (AudioClip)obj_clips[ i ] );
				// Count - 1 is the slot just appended: the third clip added is stored at index 2.
				m_dict.Add( obj_clips[ i ].name, m_clips.Count - 1 );
			}

			return true;
		}


		public bool addSoundFile( string in_load_file ) {
			UnityEngine.Object obj_clip = Resources.Load( in_load_file );
			if( obj_clip == null ) {
				return false;
			}

			// A name that is already registered counts as success, and nothing is loaded a second
			// time.
			if( m_dict.ContainsKey( obj_clip.name ) ) {
				return true;
			}

			// Unlike the other add methods, a non-AudioClip asset makes the cast throw.
			m_clips.Add( (AudioClip)obj_clip );
			m_dict.Add( obj_clip.name, m_clips.Count - 1 );

			return true;
		}


		public bool addAssetBundleSounds( AssetBundle in_bundle, List<string> in_dst_name_list ) {
			UnityEngine.Object[] obj_clips = in_bundle.LoadAllAssets<AudioClip>();
			if( obj_clips == null ) {
				return false;
			}
			for( int i = 0; i < obj_clips.Length; ++i ) {
				AudioClip clip = obj_clips[ i ] as AudioClip;
				if( clip == null ) {
					continue;
				}
				if( in_dst_name_list != null ) {
					// The name is added to the caller's list before the duplicate check, so clips
					// skipped as duplicates still appear in the list.
					in_dst_name_list.Add( obj_clips[ i ].name );
				}
				if( m_dict.ContainsKey( obj_clips[ i ].name ) ) {
					continue;
				}

				m_clips.Add( (AudioClip)obj_clips[ i ] );
				m_dict.Add( obj_clips[ i ].name, m_clips.Count - 1 );
			}

			return true;
		}


		public bool addAudioClip( AudioClip in_clip ) {
			if( in_clip == null ) {
				return false;
			}
			if( m_dict.ContainsKey( in_clip.name ) ) {
				// Unlike addSoundFile, a duplicate name here returns false.
				return false;
			}

			m_clips.Add( in_clip );
			m_dict.Add( in_clip.name, m_clips.Count - 1 );

			return true;
		}


		public bool disposeSound( string in_sound_name ) {
			if( string.IsNullOrEmpty( in_sound_name ) ) {
				return false;
			}

			int clip_id = 0;
			if( !findClipID( in_sound_name, out clip_id ) ) {
				return false;
			}

			AudioClip clip = m_clips[ clip_id ];
			if( clip == null ) {
				return false;
			}
			m_dict.Remove( clip.name );
			// The slot is set to null rather than removed, which keeps later dictionary indices
			// pointing at the right clips.
			m_clips[ clip_id ] = null;
			Resources.UnloadAsset( clip );

			return true;
		}


		public void disposeSounds() {
			// Unloads every remaining clip and empties both collections, so the next clip added
			// goes to index 0.
			m_dict.Clear();

			for( int i = 0; i < m_clips.Count; ++i ) {
				if( m_clips[ i ] == null ) {
					continue;
				}
				Resources.UnloadAsset( m_clips[ i ] );
			}
			m_clips.Clear();
		}


		private bool findClipID( string in_sound_name, out int clip_id ) {
			clip_id = 0;
			if(m_dict == null || m_clips == null) return false;
			if(!m_dict.TryGetValue(in_sound_name, out clip_id)) return false;
			// Guards against an index that lies past the end of the list.
			if(clip_id >= m_clips.Count) return false;

			return true;
		}


		public AudioClip getClip( string in_sound_name, bool in_only_for_check = false ) {
			int clip_id = 0;
			if( !findClipID( in_sound_name, out clip_id ) ) {
				return null;
			}
			return m_clips[ clip_id ];
		}


		public List<string> getAllSoundNames() {
			List<string> result = new List<string>();

			if( m_dict != null ) {
				Dictionary<string, int>.KeyCollection keyCollection = m_dict.Keys;
				foreach( string key in keyCollection ) {
					result.Add( key );
				}
			}

			return result;
		}


		private List<AudioClip>       m_clips;
		private Dictionary<string,int> m_dict;
	}
}
