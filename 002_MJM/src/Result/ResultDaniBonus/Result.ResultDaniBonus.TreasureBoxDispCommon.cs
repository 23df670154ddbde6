/*
 * Wraps a TreasureBoxDisp so a caller can create, skip, poll and dispose a treasure-box
 * presentation through one object, with _isDisposed blocking any Create after Dispose.
 */
using System;
using MJM.Item;
using MJM.Item.Treasure.TreasureBoxDisp;

namespace Result.ResultDaniBonus
{
    /// <summary>汎用宝箱演出クラス</summary>
    public class TreasureBoxDispCommon : ITreasureBoxDispCommonble, System.IDisposable
    {
        public TreasureBoxDispCommon() { }

        /// <summary>演出中か</summary>
        public bool isDispEnd { get { return (this._disp != null) ? (this._disp.IsDispEnd()) : (true); } }

        /// <summary>作成する</summary>
        ///<param name="in_kind">ボックス種別</param>
        ///<param name="in_data">報酬</param>
        public void Create(TreasureBoxKind in_kind, ITreasureData in_data, int in_priority, bool in_isAutoEnd, ItemLocationType in_locationType)
        {
            if (this._isDisposed) { return; }
            this._disp = new TreasureBoxDisp(in_kind, in_data, in_priority, in_isAutoEnd, in_locationType);
        }

        /// <summary>演出をスキップする</summary>
        public void Skip()
        {
            if (this._disp == null) { return; }
            // A skip is ignored until the box reports that it is ready to open.
            if (!this._disp.IsOpenReady) { return; }
            this._disp.Skip();
        }

        #region Dispose
        public void Dispose()
        {
            // A second Dispose returns here without doing anything.
            if (this._isDisposed) { return; }
            this._isDisposed = true;
            if ((this._disp != null)) { this._disp.Dispose(); this._disp = null; }
        }
        #endregion


        #region フィールド
        /// <summary>演出</summary>
        TreasureBoxDisp _disp;
        /// <summary>破棄されたか</summary>
        bool _isDisposed;
        #endregion

    }
}
