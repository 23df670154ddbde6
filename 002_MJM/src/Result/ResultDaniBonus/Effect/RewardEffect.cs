/*
 * Shows one dani bonus reward by choosing a visible or invisible treasure box display from
 * showTreasureBox and creating it at once in the constructor. isEnd, Skip and Dispose forward to
 * that display.
 */
using System;

namespace Result.ResultDaniBonus.Effect
{
    public class RewardEffect : IDisposable
    {
        private ITreasureBoxDispCommonble _treasureBoxDisp = null;

        public RewardEffect(DaniBonusData.Reward in_rewardData, int in_priority, bool in_isAutoEnd)
        {
            if (in_rewardData.showTreasureBox)
            {
                _treasureBoxDisp = new TreasureBoxDispCommon();
            }
            else
            {
                _treasureBoxDisp = new InvisibleTreasureBoxDispCommon();
            }

            _treasureBoxDisp.Create(
                in_rewardData.treasureBoxType,
                in_rewardData.treasureData,
                in_priority,
                in_isAutoEnd,
                in_rewardData.location.LocationType
            );
            
        }

        public bool isEnd
        {
            get
            {
                bool bCheckData = true;
                // Counts as ended once disposed, since the display reference is then null.
                return _treasureBoxDisp != null ? _treasureBoxDisp.isDispEnd == bCheckData : true;
            }
        }

        public void Dispose()
        {
            if (_treasureBoxDisp != null)
            {
                _treasureBoxDisp.Dispose();
                // Setting the reference to null makes a second Dispose or a later Skip do nothing.
                _treasureBoxDisp = null;
            }
        }
        
        public void Skip()
        {
            if (_treasureBoxDisp != null)
            {
                _treasureBoxDisp.Skip();
            }
        }
    }
}
