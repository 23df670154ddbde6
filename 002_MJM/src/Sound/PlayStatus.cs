/*
 * Tracks one pending or playing sound on its own AudioSource through three steps: WAIT until the
 * delay has passed, PLAY while the source runs, and FINISH after stop. The constructor starts
 * playback at once when there is no delay. Otherwise SceneSound calls update every frame, which
 * starts the sound after the delay, rewinds looped sections, restarts looping sources and stops
 * one-shot sounds that have ended or run past their timeout. stop runs the end handler and
 * destroys the source's GameObject, and FINISH tells SceneSound to drop the entry.
 */
using UnityEngine;

namespace Sound
{
    public class PlayStatus
    {
        public enum Step
        {
            WAIT,
            PLAY,
            FINISH
        };

        private int m_unique_id;
        public AudioSource m_audio_source;
        public SoundManager.SourceCategory m_source_category;
        /// <summary>
        /// The source's volume when this status was built. SceneSound multiplies it by the
        /// configured ratios, so it must be captured before those ratios are applied.
        /// </summary>
        public float m_org_volume;
        private float m_delay_time;
        private SoundEndHandler m_end_delegate;
        /// <summary>
        /// Seconds to jump back once playback reaches m_loopback_border; zero turns the jump off.
        /// </summary>
        private float m_loopback_distance;
        private float m_loopback_border;
        private Step m_step;
        private float m_wait_timer;
        private bool m_is_clip_loading;
        /// <summary>
        /// Countdown that reqPlay sets for one-shot sounds; zero means no timeout is running.
        /// </summary>
        private float m_timeout_timer;
        private SoundManager.SoundLayer m_layer;
        private float m_base_volume;
        private bool m_is_paused;

        private PlayStatus()
        {
        }

        public PlayStatus(
            int in_unique_id,
            string in_sound_name,
            AudioSource in_audio_source,
            SoundManager.SourceCategory in_source_category,
            SoundManager.SoundLayer in_layer,
            float in_delay_time,
            SoundEndHandler in_end_delegate,
            float in_loopback_distance,
            float in_loopback_border
            )
        {
            // On these early returns the fields keep their defaults: the step is WAIT with no
            // source and no delay. The first update then fails reqPlay and goes straight to
            // FINISH, and no end handler runs because none was stored.
            if (in_audio_source == null)
            {
                return;
            }
            // Delays must lie in [0, 60) seconds; for example, 1.5 waits one and a half seconds,
            // while -1 or 60 hits the early return.
            if (in_delay_time < 0f ||
                in_delay_time >= 60f)
            {
                return;
            }
            if (in_loopback_distance < 0f)
            {
                in_loopback_distance = 0;
            }
            if (in_loopback_border < 0f)
            {
                in_loopback_border = 0;
            }

            m_unique_id = in_unique_id;
            m_audio_source = in_audio_source;
            m_org_volume = in_audio_source.volume;
            m_source_category = in_source_category;
            m_delay_time = in_delay_time;
            m_end_delegate = in_end_delegate;
            m_loopback_distance = in_loopback_distance;
            m_loopback_border = in_loopback_border;
            m_layer = in_layer;

            m_base_volume = m_audio_source.volume;

            m_wait_timer = 0f;
            m_is_clip_loading = false;
            m_timeout_timer = 0f;
            m_is_paused = false;

            // With no delay, play is tried at once. If the clip is missing, the status stays in
            // WAIT, the first update tries again, and it is stopped if that also fails.
            if (m_delay_time == 0f)
            {
                if (reqPlay())
                {
                    m_step = Step.PLAY;
                }
                else
                {
                    m_step = Step.WAIT;
                }
            }
            else
            {
                m_step = Step.WAIT;
                // Stopping here keeps the source silent until the delay has passed, whatever state
                // it was created in.
                m_audio_source.Stop();
            }
        }

        public int uniqueID
        {
            get
            {
                return m_unique_id;
            }
        }

        public Step step
        {
            get
            {
                return m_step;
            }
        }

        public SoundManager.SoundLayer Layer
        {
            get
            {
                return m_layer;
            }
        }

        // プロパティに登録したサウンドを入れました
        public bool setLoadedClip(AudioClip in_clip)
        {
            // A null clip ends the request outright and runs the end handler.
            if (in_clip == null)
            {
                stop();
                return false;
            }

            if (m_audio_source == null)
            {
                return false;
            }

            // A clip is taken only while the source has none and playback has not begun; otherwise
            // the call returns false and changes nothing.
            if (m_audio_source.clip != null)
            {
                return false;
            }

            if (m_step != Step.WAIT)
            {
                return false;
            }

            m_audio_source.clip = in_clip;
            m_is_clip_loading = false;
            return true;
        }

        public void stop()
        {
            if (m_step == Step.FINISH)
            {
                return;
            }
            // The end handler runs before the GameObject is destroyed, and because FINISH is
            // checked first it runs at most once per status.
            if (m_end_delegate != null)
            {
                m_end_delegate();
            }
            if (m_audio_source != null)
            {
                UnityEngine.Object.Destroy(m_audio_source.gameObject);
                m_audio_source = null;
            }
            m_step = Step.FINISH;
        }

        public void setPauseFlag(bool in_flag = false)
        {
            if (m_audio_source == null)
            {
                return;
            }

            // Pausing applies only in PLAY. m_is_paused stops update from treating a paused
            // one-shot as finished or restarting a paused loop.
            if (m_step != Step.PLAY)
            {
                return;
            }

            m_is_paused = in_flag;
            if (in_flag)
            {
                m_audio_source.Pause();
            }
            else
            {
                m_audio_source.Play();
            }
        }

        public void setMuteFlag(bool in_flag = false)
        {
            if (m_audio_source == null)
            {
                return;
            }
            m_audio_source.mute = in_flag;
        }

        public void setVolumeRatio(float in_ratio = 1f)
        {
            if (m_audio_source == null)
            {
                return;
            }
            // The ratio scales the volume the source had at construction, so repeated calls do not
            // compound; for example, base 0.8 with ratio 0.5 gives 0.4 every time.
            m_audio_source.volume = m_base_volume * in_ratio;
        }

        public void update()
        {
            switch (m_step)
            {
                case Step.WAIT:
                    // 開始待ち
                    m_wait_timer += Time.deltaTime;
                    if (m_wait_timer >= m_delay_time)
                    {
                        // While a clip is awaited, a positive timeout counts down and stops the
                        // status when it runs out.
                        if (m_is_clip_loading)
                        {
                            // クリップがロードされるのを待っている
                            if (m_timeout_timer > 0f)
                            {
                                m_timeout_timer -= Time.deltaTime;
                                if (m_timeout_timer <= 0f)
                                {
                                    stop();
                                }
                            }
                        }
                        else
                        {
                            // サウンドのクリップがロードされては「いない」
                            if (reqPlay())
                            {
                                m_step = Step.PLAY;
                            }
                            else
                            {
                                stop();
                            }
                        }
                    }
                    break;
                case Step.PLAY:
                    // Jumps back in the clip. With a 30 s clip and a distance of 10, SceneSound
                    // sets the border to 29, so on reaching 29 s playback moves to 19 s and that
                    // section repeats.
                    if (m_loopback_distance > 0)
                    {
                        if (m_audio_source.time >= m_loopback_border)
                        {
                            m_audio_source.time -= m_loopback_distance;
                        }
                    }
                    if (!m_audio_source.loop)
                    {
                        // 1シーンの再生
                        var playing = !m_is_paused;
                        // A one-shot source that is neither playing nor paused has ended, and stop
                        // moves it to FINISH.
                        if (playing && !m_audio_source.isPlaying)
                        {
                            // 1シーンの再生終了
                            stop();
                            playing = false;
                        }
                        if (playing)
                        {
                            // The timeout (clip length plus SoundManager.SOUND_DEFAULT_TIMEOUT)
                            // counts down only while the sound is not paused, and stops it if the
                            // source still reports playing after that time.
                            if (m_timeout_timer > 0f)
                            {
                                m_timeout_timer -= Time.deltaTime;
                                if (m_timeout_timer <= 0f)
                                {
                                    stop();
                                }
                            }
                        }
                    }
                    else
                    {
                        // ループ
                        if (!m_audio_source.isPlaying)
                        {
                            // A looping source that has stopped on its own is restarted unless it
                            // is paused.
                            if (!m_is_paused)
                            {
                                m_audio_source.Play();
                            }
                        }
                    }
                    break;
                case Step.FINISH:
                default:
                    break;
            }
        }

        private bool reqPlay()
        {
            // The current BGM is stopped before the checks below, so a BGM request stops it even
            // when the new one cannot play.
            if (m_source_category == SoundManager.SourceCategory.BGM)
            {
                SoundManager.stopPlayingBGM();
            }

            m_timeout_timer = 0f;

            if (m_audio_source == null)
            {
                return false;
            }
            if (m_audio_source.clip == null)
            {
                return false;
            }

            m_audio_source.Play();
            // Looping sources get no timeout, so only stop ends them.
            if (!m_audio_source.loop)
            {
                // 1カウントのみのサウンドのみのサウンドの再生監視
                m_timeout_timer = m_audio_source.clip.length + SoundManager.SOUND_DEFAULT_TIMEOUT;
            }
            return true;
        }
    }
}
