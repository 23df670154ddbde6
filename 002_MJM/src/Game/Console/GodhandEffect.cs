/*
 * Provides two disposable wrappers, each owning one AE player created paused on the User screen.
 * PlayEffect rewinds and plays the animation, then starts a coroutine on CoroutineBeh. That
 * coroutine polls at each end of frame until the player stops playing, then pauses it, drops the
 * coroutine handle and calls the callback. The blackout variant also requests a freeze sound and
 * waits an extra interval before pausing. If the player cannot be created, the wrapper disposes
 * itself and PlayEffect then does nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using AEU = DraveBex;

namespace Game.Console
{
    public class GodhandBlackoutEffect : IDisposable
    {
        private DraveBex.AEPlayer _player = null;

        private Coroutine _task = null;

        public GodhandBlackoutEffect()
        {
            this.isDisposed = false;
            this._task = null;

            this._player = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.GAME.EFFECT.CompList.TVOFF, DraveBex.AEScreens.User);

            if (this._player == null)
            {
                // Marks the object as disposed at once, so PlayEffect returns early instead of
                // touching a null player.
                this.Dispose();
            }
            else
            {
                this._player.wrapMode = AEU.WrapMode.ClampForever;

                this._player.Pause();
            }
        }

        public bool isDisposed { get; private set; }

        public void Dispose()
        {
            // Repeated calls do nothing. The coroutine is stopped before the player is released,
            // so a pending callback does not run against a disposed player.
            if (!this.isDisposed)
            {
                this.DisposeTask();

                if (this._player != null)
                {
                    this._player.Dispose();
                    this._player = null;
                }

                this.isDisposed = true;
            }
        }

        public void PlayEffect(float blackoutInterval, Action onFinished)
        {
            if (this.isDisposed) { return; }

            this._player.Seek(0);
            this._player.Play();

            SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_GOD_HAND_FREEZE, SoundManager.SourceCategory.SE_2D);

            this._task = CoroutineBeh.StartCoroutine(this.OnFinishedEffect(blackoutInterval, onFinished));
        }

        private IEnumerator OnFinishedEffect(float blackoutInterval, Action onFinished)
        {
            // With no callback, the coroutine ends at once and the animation is left to run on its
            // own.
            if (onFinished == null) { yield break; }

            while (this._player.playState == AEU.PlayState.Playing)
            {
                yield return new WaitForEndOfFrame();
            }

            // After playback ends, the coroutine waits blackoutInterval seconds more; for example,
            // 1.5 makes the callback fire 1.5 s after the player stops.
            yield return new WaitForSeconds(blackoutInterval);

            this._player.Pause();

            // Releases the stored handle so that a later Dispose does not try to stop a finished
            // coroutine.
            this.DisposeTask();

            onFinished();
        }

        private void DisposeTask()
        {
            if (this._task != null)
            {
                CoroutineBeh.StopCoroutine(this._task);
                this._task = null;
            }
        }
    }

    public class GodhandGlitterEffect : IDisposable
	{
		private DraveBex.AEPlayer _player = null;

        private Coroutine _task = null;

		public GodhandGlitterEffect()
		{
			this.isDisposed = false;
            this._task = null;

            this._player = DraveBex.AEItemCreator.CreateAEPlayar(
				DraveBex.FileSets.GAME.EFFECT.CompList.GODHAND,
				DraveBex.AEScreens.User);

			if(this._player == null)
			{
				this.Dispose();
			}
			else
			{
				this._player.Pause();
			}
		}

        public bool isDisposed { get; private set; }

        public void Dispose()
        {
            if (!this.isDisposed)
            {
                this.DisposeTask();

                if (this._player != null)
                {
                    this._player.Dispose();
                    this._player = null;
                }

                this.isDisposed = true;
            }
        }

        public void PlayEffect(Action onFinished)
        {
            if (this.isDisposed) { return; }

            this._player.Seek(0);
            this._player.Play();

            this._task = CoroutineBeh.StartCoroutine(this.OnFinishedEffect(onFinished));
        }

        private IEnumerator OnFinishedEffect(Action onFinished)
        {
            if (onFinished == null) { yield break; }

            while (this._player.playState == AEU.PlayState.Playing)
            {
                yield return new WaitForEndOfFrame();
            }

            // Unlike the blackout effect there is no extra wait here: the pause and the callback
            // follow the end of playback directly.
            this._player.Pause();

            this.DisposeTask();

            onFinished();
        }

        private void DisposeTask()
        {
            if (this._task != null)
            {
                CoroutineBeh.StopCoroutine(this._task);
                this._task = null;
            }
        }
    }
}
