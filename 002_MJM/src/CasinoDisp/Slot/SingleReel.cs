/*
 * Drives one slot reel: a floating offset measured in symbols is advanced each frame through a
 * back, forward, back state machine, and two reusable sprites draw whichever symbols lie within
 * one symbol of the window by scrolling a repeating texture's UVs. The reel keeps the original
 * strip and a working copy. RequestStop jumps the offset to about two symbols before the target
 * and rotates the working copy so the screen does not change. Update then eases onto the target
 * and restores the copy from the original. Callers start with StartSpin or
 * StartSpinForCenterJoker, call RequestStop while spinning, and call Update every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using AEU = DraveBex;

namespace CasinoDisp.Slot {

    /// <summary>
    /// リール１本の制御クラス
    /// </summary>
    public class SingleReel: IDisposable {
        readonly SingleReelInfo OriginalReelInfo = null;	//!< 元となったリール情報
        /// <summary>
        /// Working copy of the strip; RequestStop rewrites its entries and the end of SPINBACK2
        /// replaces it with a fresh clone, so OriginalReelInfo stays the reference layout.
        /// </summary>
        SingleReelInfo m_reel_info = null;                  //!< リールの配置情報
        Dictionary<SlotDefines.SymbolID, Texture> m_symbol_dic = null;    //!< リールのシンボルに使用するテクスチャリスト
        /// <summary>
        /// Offset the next spin starts from; set when a stop finishes or by AdjustRotation.
        /// </summary>
        float m_base_offset = 0.0f;                                 //!< 基準オフセット
		/// <summary>
		/// Reel position in symbol units; GetOffsetToStop maps index i to -i, so moving the offset
		/// forward by one symbol shows the previous index.
		/// </summary>
		float m_current_offset = 0.0f;                              //!< 現在のオフセット
		int m_stop_index = 0;                                       //!< 停止したシンボルのインデックス
        /// <summary>
        /// Offset the reel settles on; SPIN_ADJUST overshoots it by ROLL_OFFSET and SPINBACK2
        /// returns to it.
        /// </summary>
        float m_stop_offset = 0.0f;                                 //!< 停止したオフセット
        RotMode m_rot_mode = RotMode.DEFAULT;
        RotStep m_step = RotStep.READY;
        /// <summary>
        /// Two sprites suffice because at most two symbols can be less than one symbol from the
        /// window at once; both start with the joker texture and are retextured every frame.
        /// </summary>
        DraveBex.AESprite[] m_symbol_sprite = new DraveBex.AESprite[2];
        #region public_field
        /// <summary>
        /// Suppresses the stop sound for the next stop only; StartSpin clears it, and a stop that
        /// skips the sound clears it too.
        /// </summary>
        public bool RequestSkip_StopSE
        {
            private get;
            set;
        }
        #endregion
        enum RotMode {
            DEFAULT      = 0x00000000,//!< 通常停止
            CENTER_JOKER = 0x00000001//!< 中央ジョーカー
        }
        enum RotStep {
            READY              = 0x00000000, //!< 待機状態
            SPINBACK1	       = 0x00000001, //!< 逆回転１回目
            SPINFORWARD        = 0x00000002, //!< トップスピード
            SPIN_ADJUST        = 0x00000003, //!< 調整
            SPINBACK2	       = 0x00000004, //!< 逆回転２回目
            BLINK	           = 0x00000005 //!< 点滅中（チャンス）
        }
		/// <summary>
		/// Overshoot, in symbols, used by both rebound steps.
		/// </summary>
		readonly float ROLL_OFFSET = 0.5f;
		/// <summary>
		/// Speeds are in symbols per second, since Update multiplies them by Time.deltaTime, and
		/// are read once when the reel is built.
		/// </summary>
		readonly float SPEED_FWD = SlotInnerConfig.ReesSpeed_Forward;
		readonly float SPEED_RWD = SlotInnerConfig.ReesSpeed_Rewind;
		#region init
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="in_reel_info">リール情報</param>
		/// <param name="in_symbol_dic">シンボルリスト</param>
		public SingleReel(SingleReelInfo in_reel_info, Dictionary<SlotDefines.SymbolID, Texture> in_symbol_dic) { 
            OriginalReelInfo = in_reel_info;
            // Clone so the working strip can be rewritten without touching the original.
            m_reel_info = OriginalReelInfo.Clone();			
			m_symbol_dic = in_symbol_dic;
            // A sprite stays null when the joker has no texture, and every later use skips null
            // sprites.
            m_symbol_sprite[0] = createSymbolSprite(SlotDefines.SymbolID.JOKER);
            m_symbol_sprite[1] = createSymbolSprite(SlotDefines.SymbolID.JOKER);
		}
		public SingleReelInfo ReelInfo{
			get{
				return m_reel_info;
			}
		}
        /// <summary>
        /// シンボルスプライトを生成する
        /// </summary>
        /// <returns>シンボルスプライト.</returns>
        DraveBex.AESprite createSymbolSprite(SlotDefines.SymbolID symbol) {
            Texture tex = null;
            // Returns null when the symbol has no texture entry or the entry is null.
            if(m_symbol_dic.TryGetValue(symbol, out tex) && tex != null) {
                // Repeat wrap lets UVs outside 0..1 scroll the image instead of clamping it.
                tex.wrapMode = TextureWrapMode.Repeat;
                DraveBex.AESprite symbol_sprite = DraveBex.AEItemCreator.CreateAESprite(tex.name, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User), tex, new Rect(0, 0, 1, 1));
                symbol_sprite.gameObject.name = tex.name;
                //構成ファイルがスプライトの中心を基準にしているため補正
                symbol_sprite.anchorPoint = new Vector3(symbol_sprite.contentSize.x / 2.0f, symbol_sprite.contentSize.y / 2.0f, 0.0f);
                symbol_sprite.priority = -39;
                DraveBex.AEFunctions.ConnectToLayoutPivot(symbol_sprite.gameObject, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User), DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
                // Hidden until rotateReel places a symbol on it.
                symbol_sprite.gameObject.SetActive(false);
                return symbol_sprite;
            }
            return null;
        }
        /// <summary>
        /// 破棄する
        /// </summary>
        public void Dispose() {
            foreach(var sprite in m_symbol_sprite) {
                if(sprite != null) {
                    GameObject.Destroy(sprite.gameObject);
                }
            }
            m_symbol_sprite[0] = null;
            m_symbol_sprite[1] = null;
            m_reel_info = null;
        }
		#endregion
		#region リール回転制御
		/// <summary>
		/// 消灯
		/// </summary>
		public void TurnOff(){
			//消灯
			IsSymbolsVisible = false;
			// Back in READY the reel can be started again; Update still redraws, but with the
			// clear colour.
			m_step = RotStep.READY;
		}

        /// <summary>
        /// リールの停止位置を調整する
        /// </summary>
        /// <param name="in_stop_id">止める絵柄にしたい添字</param>
		public void AdjustRotation(int in_stop_id){
			// Reads the original strip, so index i lands at offset -i; setting the base offset as
			// well makes the next spin start here.
			float target_offset = OriginalReelInfo.GetOffsetToStop(in_stop_id);
            m_current_offset = target_offset;
			m_base_offset = target_offset;
		}
        /// <summary>
        /// 絵柄からリール外周内での添字を計算する
        /// </summary>
        /// <returns><c>true</c>, if stop index for symbol was tryed, <c>false</c> otherwise.</returns>
        /// <param name="in_target_symbol">探す絵柄.</param>
        /// <param name="stop_index">添字の格納先.</param>
        public bool TryGetStopIndexForSymbol(SlotDefines.SymbolID in_target_symbol, out int stop_index) {
            return m_reel_info.TryGetStopIndexForSymbol(in_target_symbol, out stop_index);
        }
		/// <summary>
		/// 回転を反映させ、シンボルのスプライトを表示する
		/// </summary>
        void setRotationAndEnableDisp(DraveBex.AESprite in_spr, Vector2 in_offset){
			in_spr.gameObject.SetActive(true);
			const float rescale = 1f;
			// Example: a y offset of 0.25 puts the top UVs at v 1.25 and the bottom at 0.25,
			// sliding the repeating texture by a quarter symbol.
			float u0 = (0f + in_offset.x)*rescale;
			float u1 = (1f + in_offset.x)*rescale;
			float v0 = (0f + in_offset.y)*rescale;
			float v1 = (1f + in_offset.y)*rescale;
            in_spr.uv0 = new Vector2 (u0, v0 + rescale);
            in_spr.uv1 = new Vector2 (u1, v0 + rescale);
            in_spr.uv2 = new Vector2 (u0, v0);
            in_spr.uv3 = new Vector2 (u1, v0);
		}
		/// <summary>
		/// リールを回転させる
		/// </summary>
        /// <param name="in_reel_offset">リールの回転角度</param>
        void rotateReel (Vector2 in_reel_offset) {
			// Keeps only symbols less than one symbol from the window; the filtered list keeps
			// strip order, and its position, not the strip index, picks the sprite.
			List<SymbolInfo> sym_info_list = m_reel_info.GetSymbolInfoList(in_reel_offset.y).FindAll(info=>{
				return Mathf.Abs(info.UV_Offset.y) < 1f;
			});
            // Hide both first so a sprite with no symbol this frame disappears.
            foreach(var sprite in m_symbol_sprite) {
                if(sprite != null) {
                    sprite.gameObject.SetActive(false);
                }
            }
			foreach (var data in sym_info_list.Select( (info,idx) => new {info=info,idx=idx})) {
				if(data.info == null) {
					continue;
				}
				// A blank still uses up its list position, which leaves that sprite hidden.
				if(data.info.Symbol == SlotDefines.SymbolID.BLANK) {
					continue;
				}
				if(data.idx >= m_symbol_sprite.Length){
					continue;
				}
                if(m_symbol_sprite[data.idx] == null) {
                    continue;
                }
				Texture tex = null;
                if(m_symbol_dic.TryGetValue(data.info.Symbol, out tex)) {
                    tex.wrapMode = TextureWrapMode.Repeat;
                    m_symbol_sprite[data.idx].material.mainTexture = tex;
                    setRotationAndEnableDisp(m_symbol_sprite[data.idx], data.info.UV_Offset);
                }
			}
		}
		#endregion
		#region Public Method
        /// <summary>
        /// リールのAEレイヤーへ反映
        /// </summary>
        /// <param name="sourcePlayer">AEレイヤーのプレイヤー.</param>
        /// <param name="sourceLayerName">参照するAEレイヤーの名前.</param>
        public void SnapToAELayer(AEU.PlayerBase sourcePlayer, string sourceLayerName) {
            foreach(var sprite in m_symbol_sprite) {
                if(sprite != null) {
                    DraveBex.AEFunctions.SnapToAELayer(sourcePlayer, sourceLayerName, sprite);
                }
            }
        }
        /// <summary>
        /// The getter reads sprite 0 only and returns 0 when it is missing; the setter applies to
        /// both sprites.
        /// </summary>
        public int Priority {
            get {
                if(m_symbol_sprite[0] != null) {
                    return m_symbol_sprite[0].priority;
                }
                return 0;
            }
            set {
                foreach(var sprite in m_symbol_sprite) {
                    if(sprite != null) {
                        sprite.priority = value;
                    }
                }
            }
        }

        public void StartSpin(){
			// Restart from the resting offset; the first step rolls back by ROLL_OFFSET.
			m_current_offset = m_base_offset;
			m_rot_mode= RotMode.DEFAULT;
			RequestSkip_StopSE = false;
            m_step = RotStep.SPINBACK1;
		}
        public void StartSpinForCenterJoker(){
			m_current_offset = m_base_offset;
			// The stop target equals the start, so the reel rolls back, goes forward to base + 0.5
			// and back, and lands where it was without RequestStop.
			m_stop_offset = m_current_offset;
            m_rot_mode = RotMode.CENTER_JOKER;
            RequestSkip_StopSE = false;
            m_step = RotStep.SPINBACK1;
		}
		/// <summary>
		/// リールを停止させる
		/// </summary>
		/// <param name="in_stop_index">止めるturn位置.</param>
		/// <param name="in_stop_time">停止させるのにかける時間</param>
		public void RequestStop(int in_stop_index, float in_stop_time = 0f){
			// Ignored while idle, adjusting or stopping.
			if ( (m_step != RotStep.SPINBACK1) && (m_step != RotStep.SPINFORWARD))
			{
				return;
			}
			int cursor_count = m_reel_info.SymbolList.Count;
			if ((in_stop_index < 0) || (in_stop_index >= cursor_count))
			{
				return;
			}
			m_stop_index = in_stop_index;
			// Work in first-lap values so the whole-symbol parts can be compared.
			float currentOffset = m_reel_info.AdjustToFirstLap(m_current_offset);
			int currentOffsetAsInt = Mathf.FloorToInt(currentOffset);

			float toOffset = m_reel_info.AdjustToFirstLap(m_reel_info.GetOffsetToStop(m_stop_index));
			int toOffsetAsInt = Mathf.FloorToInt(toOffset);
			m_stop_offset = toOffset;

			// Begin the final approach about two symbols before the target. Example with 10
			// symbols: current 1.5 and target index 3 give toOffset 7 and stopFrom 5; 5 - 1 is
			// even, so the strip is rotated by 4 and the offset jumps to 5.5.
			int stopFrom = toOffsetAsInt - 2;
			//必ず偶数から始まらせる
			if(((stopFrom - currentOffsetAsInt) & 1) == 1){
				stopFrom--; //偶数の絵柄になるように調整
			}

			int reShuffleOffset = (int)m_reel_info.AdjustToFirstLap(stopFrom - currentOffsetAsInt);
            // The jump keeps the fractional part so the motion stays continuous.
            m_current_offset = m_reel_info.AdjustToFirstLap( stopFrom + (currentOffset-currentOffsetAsInt));

			// Each entry takes the original symbol reShuffleOffset places on, so the jumped offset
			// shows the same symbols as before the jump. Only the target index keeps its own
			// symbol, so the reel lands on it.
			for(int i=m_reel_info.SymbolList.Count,j=0; j<i; j++){
				if(j == in_stop_index){
					//何もしない
				}
				else{
					int reShuffIndex = (j + reShuffleOffset+i)%i;
					m_reel_info.SymbolList[j] = OriginalReelInfo.SymbolList[reShuffIndex];
				}
			}
            m_step = RotStep.SPIN_ADJUST;
		}
		public bool IsReadyForStart{
			get{
				return m_step == RotStep.READY;
			}
		}
        public bool IsReadyForStop {
            get {
                // True in every moving step except the first roll back.
                return m_step != RotStep.READY
                    && m_step != RotStep.SPINBACK1;
            }
        }
		public bool IsStopped{
			get{
				// Same condition as IsReadyForStart.
				return (m_step == RotStep.READY);
			}
		}

		/// <summary>
		/// リールの更新
		/// </summary>
		public void Update() {
            switch(m_step) {
                case RotStep.READY:
                    break;
                case RotStep.SPINBACK1:
			        //初回スピン時にリールが少し戻る動きをさせるためのステップ
			        float target_offset1 = m_base_offset - ROLL_OFFSET;
					float current_offset1 = m_current_offset;
					float offset_delta1 = Time.deltaTime * SPEED_RWD;
					m_current_offset -= offset_delta1;
					// Moving backward, the new offset starts the swept arc; a step of a full lap
					// or more always counts as passing the target.
					if( (offset_delta1 >= m_reel_info.Circumference) || m_reel_info.IsPassedPointOnCircle(m_current_offset, current_offset1, target_offset1) ) {
						m_current_offset = target_offset1;
						//リール回転モードで次ステップを分ける
						if (m_rot_mode == RotMode.CENTER_JOKER){
							m_step = RotStep.SPIN_ADJUST;
						} else {
							m_step = RotStep.SPINFORWARD;
						}
					}
                    break;
                case RotStep.SPINFORWARD:
			        //通常速度で回転するステップ
					m_current_offset += Time.deltaTime*SPEED_FWD;
                    break;
                case RotStep.SPIN_ADJUST:
					//最後のスピード調整ステップ
					float target_offset2 = m_stop_offset + ROLL_OFFSET;
					float current_offset2 = m_current_offset;
					float offset_delta2 = Time.deltaTime * SPEED_FWD;
					m_current_offset += offset_delta2;
					if( (offset_delta2 >= m_reel_info.Circumference) || m_reel_info.IsPassedPointOnCircle(current_offset2, m_current_offset, target_offset2) ) {
						m_current_offset = target_offset2;
						m_step = RotStep.SPINBACK2;
					}
                    break;
                case RotStep.SPINBACK2:
                    //調整終了後、リールを止めるステップ
					float target_offset3 = m_stop_offset;
					float current_offset3 = m_current_offset;
					float offset_delta3 = Time.deltaTime * SPEED_RWD;
					m_current_offset -= offset_delta3;
					if( (offset_delta3 >= m_reel_info.Circumference) || m_reel_info.IsPassedPointOnCircle(m_current_offset, current_offset3, target_offset3) ) {
						m_current_offset = target_offset3;
						m_base_offset = m_current_offset;
                        // Restores the strip. At rest the neighbours sit exactly one symbol away
                        // and are filtered out, so only the target, which RequestStop never
                        // rewrote, is drawn.
                        m_reel_info = OriginalReelInfo.Clone();
                        // The skip flag is consumed by a single stop.
                        if(RequestSkip_StopSE) {
                            RequestSkip_StopSE = false;
                        }
                        else {
                            SoundManager.requestSceneAddonSound(CasinoSound.Defines.CASINO_SE_REEL_STOP, SoundManager.SourceCategory.SE_2D);
                        }
						m_step = RotStep.READY;
					}
                    break;
                case RotStep.BLINK:
                    break;
                default:
                    break;
            }
			// Redraws every frame in every step, with the offset wrapped into one lap.
			rotateReel(new Vector2(0, m_reel_info.AdjustToFirstLap(m_current_offset)));
		}
		/// <summary>
		/// Is the symbols visible?
		/// </summary>
		public bool IsSymbolsVisible{
			// Write-only; changes colour, not activation, so rotateReel keeps drawing.
			set{
				if(value){
					foreach(var sprite in m_symbol_sprite) {
                        if(sprite != null) {
						    sprite.color = Color.white;
                        }
                    }
				}
				else{
					foreach(var sprite in m_symbol_sprite) {
                        if(sprite != null) {
						    sprite.color = Color.clear;
                        }
                    }
				}
			}
		}
		#endregion
    }
}
