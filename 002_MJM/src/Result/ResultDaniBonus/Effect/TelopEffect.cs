/*
 * Plays the telop animation for a dani bonus reward type and tells its owner when the animation
 * reaches its START marker. The constructor picks the composition from the reward type, creates
 * the player, hooks the marker handler, sets the priority and plays a system sound effect. Dispose
 * unhooks the handler and releases the player.
 */
using System;
using DraveBex;
using DraveBex.FileManage;

namespace Result.ResultDaniBonus.Effect
{
    public class TelopEffect : IDisposable
    {
        public delegate void TelopEvent(TelopEventType in_evnetType);

        public enum TelopEventType
        {
            StartRewardEffect,
        }

        private DraveBex.AEPlayer _player = null;
        private TelopEvent _telopEvent = null;

        public TelopEffect(DaniBonusDefines.RewardType in_type, int in_priority, TelopEvent in_telopEvent)
        {
            _telopEvent = in_telopEvent;
            
            _player = DraveBex.AEItemCreator.CreateAEPlayar(this.GetCompData(in_type));
            // Dispose detaches this handler before disposing the player, so no marker reaches an
            // effect that has been disposed.
            _player.CompositionMarker += OnMarkerEvent;

            _player.priority = in_priority;

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BINGO_TELOP);
        }

        public bool isPlaying
        {
            get
            {
                // Returns false once disposed, because the player is then null.
                return (_player != null) ? (_player.playState == PlayState.Playing) : false;
            }
        }

        public void Dispose()
        {
            if (_player != null)
            {
                _player.CompositionMarker -= OnMarkerEvent;
                _player.Dispose();
                _player = null;
            }
            
            _telopEvent = null;
        }
        
        private void OnMarkerEvent(System.Object sender, AE.IComposition comp, AE.Marker marker)
        {
            // Only a marker whose comment is exactly START raises the event; all other markers are
            // ignored.
            if (marker.comment == "START" &&
                _telopEvent != null)
            {
                _telopEvent(TelopEventType.StartRewardEffect);
            }
        }

        private DraveBex.FileManage.CompData GetCompData(DaniBonusDefines.RewardType in_rewradType)
        {
            switch (in_rewradType)
            {
                case DaniBonusDefines.RewardType.W1DAN_BONUS:
                    return DraveBex.FileSets.RESULT.SHOUDAN_BONUS.CompList.WSHODAN_TELOP;
                case DaniBonusDefines.RewardType.DANI_BONUS:
                // Any type other than W1DAN_BONUS uses the SHOUDAN telop.
                default:                    
                    return DraveBex.FileSets.RESULT.SHOUDAN_BONUS.CompList.SHOUDAN_TELOP;
            }
        }

    }
} // namespace Result.ResultDaniBonus.Effect
