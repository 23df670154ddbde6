/*
 * Adapts the invisible treasure box display to the ITreasureBoxDispCommonble interface, so
 * RewardEffect can drive it the same way as a visible box. Create builds the display, Skip and
 * isDispEnd pass through to it, and Dispose releases it.
 */
using System;
using MJM.Item;
using Result.ResultDaniBonus.Effect.Impl;

namespace Result.ResultDaniBonus.Effect
{
    public class InvisibleTreasureBoxDispCommon : ITreasureBoxDispCommonble, IDisposable
    {
        private Result.ResultDaniBonus.Effect.Impl.InvisibleTreasureBoxDisp _disp = null;
        private bool _isDisposed = false;

        /// <summary>
        /// 終了確認
        /// </summary>
        public bool isDispEnd
        {
            get
            {
                // Reports ended when no display exists, either before Create or after Dispose.
                return _disp != null ? _disp.IsDispEnd() : true;
            }
        }
        
        public void Create(TreasureBoxKind in_kind, ITreasureData in_data, int in_priority, bool in_isAutoEnd, ItemLocationType in_locationType)
        {
            if (_isDisposed)
            {
                return;
            }
            
            _disp = new Result.ResultDaniBonus.Effect.Impl.InvisibleTreasureBoxDisp(
                in_kind,
                in_data,
                in_priority,
                in_isAutoEnd,
                in_locationType
            );
        }

        public void Skip()
        {
            if (_disp != null)
            {
                _disp.Skip();
            }
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            
            if (_disp != null)
            {
                _disp.Dispose();
                // Clearing _disp makes isDispEnd return true and makes Skip do nothing afterwards.
                _disp = null;
            }
        }
    }
}
