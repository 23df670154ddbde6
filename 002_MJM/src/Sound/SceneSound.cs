/*
 * Owns the sounds of one scene: a SoundResource that holds the loaded clips, and a list of
 * PlayStatus entries for the sounds it has started. requestSound looks up a clip, clones an
 * AudioSource prefab, wraps it in a PlayStatus and applies the configured volume. update must then
 * run every frame to advance each status, drop finished ones and reapply ratios when the config
 * reports a change. Calls that take a unique id treat 0 as no sound and act on the first entry
 * with that id. Stopping destroys the source at once, but the entry stays in the list until the
 * next update removes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sound
{
    public class SceneSound
    {
        private SoundResource m_resource;           //!< シーンローカルのサウンドリソース
        private List<PlayStatus> m_play_status;

        public SceneSound()
        {
            // Both fields are assigned only here, so the null guards in the other methods never
            // fire for an object built by this constructor.
            m_resource = new SoundResource();
            m_play_status = new List<PlayStatus>();
        }

        public bool addPathSounds(string in_load_path)
        {
            if (m_resource == null)
            {
                return false;
            }

            // SoundResource does the loading; this class only guards and forwards, and the other
            // add and dispose methods work the same way.
            return m_resource.addPathSounds(in_load_path);
        }

        public bool addSoundFile(string in_load_file)
        {
            if (m_resource == null)
            {
                return false;
            }

            return m_resource.addSoundFile(in_load_file);
        }

        public bool addAssetBundleSounds(AssetBundle in_bundle, List<string> in_dst_name_list)
        {
            if (m_resource == null)
            {
                return false;
            }

            return m_resource.addAssetBundleSounds(in_bundle, in_dst_name_list);
        }

        public bool addAudioClip(AudioClip in_clip)
        {
            if (m_resource == null)
            {
                return false;
            }

            return m_resource.addAudioClip(in_clip);
        }

        public bool disposeSound(string in_sound_name)
        {
            if (m_resource == null)
            {
                return false;
            }

            return m_resource.disposeSound(in_sound_name);
        }

        public void disposeSounds()
        {
            if (m_resource == null)
            {
                return;
            }

            m_resource.disposeSounds();
        }

        public AudioClip getClip(string in_sound_name, bool in_only_for_check = false)
        {
            if (m_resource == null)
            {
                return null;
            }
            // in_only_for_check is passed unchanged to SoundResource.getClip.
            return m_resource.getClip(in_sound_name, in_only_for_check);
        }

        public List<string> getAllSoundNames()
        {
            if (m_resource == null)
            {
                return null;
            }

            // Returns null only when there is no resource; otherwise it returns whatever
            // SoundResource gives.
            return m_resource.getAllSoundNames();
        }

        public void update()
        {
            if (m_play_status == null)
            {
                return;
            }

            //@ 逆順、破棄
            for (int i = m_play_status.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so RemoveAt can drop a finished entry without skipping
                // the next one. Each entry is updated first, so one that finishes this frame is
                // removed in the same pass.
                m_play_status[i].update();
                if (m_play_status[i].step == PlayStatus.Step.FINISH)
                {
                    m_play_status.RemoveAt(i);
                }
            }

            //@ 順方向、通常処理
            for (int i = 0; i < m_play_status.Count; i++)
            {
                // Ratios are reapplied only while the matching changed flag is set, starting from
                // the volume captured at creation. For example, a BGM source built at 0.8 with
                // BGMVolumeRatio 0.5 becomes 0.4.
                float org_volume = m_play_status[i].m_org_volume;
                SoundManager.SourceCategory category = m_play_status[i].m_source_category;
                if (ConfigVolume.IsBGM(category))
                {
                    if (Config.ConfigWatcher.BGMVolumeChanged)
                    {
                        m_play_status[i].m_audio_source.volume = org_volume * Config.ConfigWatcher.BGMVolumeRatio;
                    }
                }
                else if (ConfigVolume.IsVoice(category))
                {
                    // The voice ratio depends on the category, and every voice category follows
                    // the comment volume changed flag.
                    if (Config.ConfigWatcher.CommentVolumeChanged)
                    {
                        m_play_status[i].m_audio_source.volume = org_volume * Config.ConfigWatcher.VoiceVolumeRatio(category);
                    }
                }
                else
                {
                    if (Config.ConfigWatcher.SEVolumeChanged)
                    {
                        m_play_status[i].m_audio_source.volume = org_volume * Config.ConfigWatcher.SEVolumeRatio;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards every argument unchanged. A sound requested with id 0 still plays, but only the
        /// layer and all-sounds calls can reach it afterwards.
        /// </summary>
        public bool requestSound(
                                int in_unique_id,
                                string in_sound_name,
                                SoundManager.SoundLayer in_layer,
                                bool in_is_loop,
                                float in_delay_time,
                                GameObject in_audio_source_prefab,
                                SoundManager.SourceCategory in_source_category,
                                Vector3 in_pos,
                                SoundEndHandler in_end_delegate,
                                float in_loopback_distance)
        {
            return requestSoundInner(
                            in_unique_id,
                            in_sound_name,
                            in_layer,
                            in_is_loop,
                            in_delay_time,
                            in_audio_source_prefab,
                            in_source_category,
                            in_pos,
                            in_end_delegate,
                            in_loopback_distance);
        }

        public bool isPlaying(int in_unique_id)
        {
            // Id 0 never matches. The first entry with the id decides the answer, even if a later
            // entry shares it.
            if (in_unique_id == 0)
            {
                return false;
            }

            if (m_play_status == null)
            {
                return false;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.uniqueID == in_unique_id)
                {
                    if (item.step != PlayStatus.Step.FINISH)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        public void setPitch(int in_unique_id, float in_pitch)
        {
            if (in_unique_id == 0)
            {
                return;
            }

            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.uniqueID != in_unique_id) { continue; }
                if (item.m_audio_source != null)
                {
                    // The pitch is written only when it differs from the current value.
                    if (item.m_audio_source.pitch != in_pitch)
                    {
                        item.m_audio_source.pitch = in_pitch;
                    }
                }
                // Only the first entry with the id is considered, whether or not it still has a
                // source.
                break;
            }
        }

        public bool isPlayingAnySound()
        {
            if (m_play_status == null)
            {
                return false;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                // Entries still in WAIT count as playing, because only FINISH is excluded.
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.step != PlayStatus.Step.FINISH)
                {
                    return true;
                }
            }

            return false;
        }

        public void stopSound(int in_unique_id)
        {
            if (in_unique_id == 0)
            {
                return;
            }

            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.uniqueID == in_unique_id)
                {
                    // stop destroys the source and runs the end handler; the entry stays in the
                    // list until the next update.
                    item.stop();
                    break;
                }
            }
        }

        public void stopLayerSounds(SoundManager.SoundLayer in_layer, bool stop_except_this_layer = false) // サウンドを止める
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // With stop_except_this_layer set, the filter is inverted and every layer except
                // in_layer is stopped.
                if (stop_except_this_layer)
                {
                    if (item.Layer == in_layer) { continue; }
                }
                else
                {
                    if (item.Layer != in_layer) { continue; }
                }

                item.stop();
            }
        }

        public void stopAllSounds() // シーンで生成した全てのサウンドを止める
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // Entries in any step are stopped, including those still waiting for their delay.
                item.stop();
            }
        }

        public void stopAllPlayingSounds() // PLAY中のサウンドを止める
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // Entries still in WAIT, such as delayed sounds, are left to start later.
                if (item.step == PlayStatus.Step.PLAY)
                {
                    item.stop();
                }
            }
        }

        public void setMuteFlag(int in_unique_id, bool in_flag)
        {
            if (in_unique_id == 0)
            {
                return;
            }

            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.uniqueID == in_unique_id)
                {
                    item.setMuteFlag(in_flag);
                    break;
                }
            }
        }

        public void setMuteLayerSounds(SoundManager.SoundLayer in_layer, bool in_flag, bool stop_except_this_layer = false)
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // Uses the same layer filter as stopLayerSounds, applied to muting.
                if (stop_except_this_layer)
                {
                    if (item.Layer == in_layer) { continue; }
                }
                else
                {
                    if (item.Layer != in_layer) { continue; }
                }
                item.setMuteFlag(in_flag);
            }
        }

        public void setMuteFlagAll(bool in_flag)
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // Muting applies in any step, because PlayStatus.setMuteFlag only needs a source.
                item.setMuteFlag(in_flag);
            }
        }

        public void setPauseFlagAll(bool in_flag)
        {
            if (m_play_status == null)
            {
                return;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                // Only entries in PLAY respond, since PlayStatus.setPauseFlag ignores every other
                // step.
                item.setPauseFlag(in_flag);
            }
        }

        //! サウンドをプロパティに登録したサウンドを入れる
        public bool setLoadedClip(int in_unique_id, AudioClip in_clip)
        {
            if (in_unique_id == 0)
            {
                return false;
            }

            if (m_play_status == null)
            {
                return false;
            }

            for (int i = 0; i < m_play_status.Count; i++)
            {
                var item = m_play_status[i];
                if (item == null) { continue; }
                if (item.uniqueID == in_unique_id)
                {
                    // The first entry with the id receives the clip; PlayStatus.setLoadedClip
                    // decides whether it is accepted.
                    return item.setLoadedClip(in_clip);
                }
            }

            return false;
        }

        private bool requestSoundInner(
                                int in_unique_id,
                                string in_sound_name,
                                SoundManager.SoundLayer in_layer,
                                bool in_is_loop,
                                float in_delay_time,
                                GameObject in_audio_source_prefab,
                                SoundManager.SourceCategory in_source_category,
                                Vector3 in_pos,
                                SoundEndHandler in_end_delegate,
                                float in_loopback_distance)
        {
            if (m_resource == null || m_play_status == null)
            {
                return false;
            }
            // A missing clip or prefab returns false before anything is instantiated.
            AudioClip clip = m_resource.getClip(in_sound_name);
            if (clip == null)
            {
                return false;
            }
            if (in_audio_source_prefab == null)
            {
                return false;
            }
            GameObject work_audio_source_obj = UnityEngine.Object.Instantiate(in_audio_source_prefab);
            if (work_audio_source_obj == null)
            {
                return false;
            }
            AudioSource work_audio_source = work_audio_source_obj.GetComponent<AudioSource>();
            if (work_audio_source == null)
            {
                return false;
            }
            // The source survives scene loads whatever its layer; PlayStatus.stop is what destroys
            // it.
            Global.GlobalUtility.DontDestroyOnLoadRecursive(work_audio_source);

            work_audio_source.clip = clip;

            work_audio_source_obj.transform.position = in_pos;

            // The name marks sounds of the scene-spanning layer apart in the hierarchy.
            if (in_layer != SoundManager.SoundLayer.STEP_OVER_SCENES)
            {
                work_audio_source_obj.name = "*";
            }
            else
            {
                work_audio_source_obj.name = " ";
            }
            if (in_is_loop)
            {
                work_audio_source.loop = true;
                // The name ends up as "*loop se:" followed by the sound name, with a space in
                // place of the star for the scene-spanning layer.
                work_audio_source_obj.name += "loop se:" + in_sound_name;
            }
            else
            {
                work_audio_source.loop = false;
                work_audio_source_obj.name += "one shot se:" + in_sound_name;
            }

            float loop_border = 0;
            // The loopback border sits one second before the end of the clip: a 30 s clip gives
            // 29, and from there PlayStatus jumps back by in_loopback_distance.
            if (in_loopback_distance > 0)
            {
                if (clip != null)
                {
                    loop_border = clip.length - 1f;
                }
            }

            // The status is built before the volume is scaled, so m_org_volume holds the prefab's
            // own volume. With no delay, playback may already have begun at that volume.
            PlayStatus playstatus = new PlayStatus(
                in_unique_id,
                in_sound_name,
                work_audio_source,
                in_source_category,
                in_layer,
                in_delay_time,
                in_end_delegate,
                in_loopback_distance,
                loop_border
                );
            m_play_status.Add(playstatus);

            // Applies the same ratio choice as update, once and regardless of the changed flags.
            // For a voice category, the volume becomes the original volume times VoiceVolumeRatio
            // for that category.
            if (ConfigVolume.IsBGM(in_source_category))
            {
                work_audio_source.volume = playstatus.m_org_volume * Config.ConfigWatcher.BGMVolumeRatio;
            }
            else if (ConfigVolume.IsVoice(in_source_category))
            {
                work_audio_source.volume = playstatus.m_org_volume * Config.ConfigWatcher.VoiceVolumeRatio(in_source_category);
            }
            else
            {
                work_audio_source.volume = playstatus.m_org_volume * Config.ConfigWatcher.SEVolumeRatio;
            }
            // True means a status was queued; it may still be waiting for its delay.
            return true;
        }
    }
}
