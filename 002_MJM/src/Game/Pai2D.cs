/*
 * Wraps one tile sprite and its GameObject for 2D display, and keeps the tile number, a face-down
 * flag and a set of attribute flags. Each attribute setter stores its flag and calls updateMask.
 * updateMask reduces all the flags to one mask type and recolors the sprite only when that type
 * changes. changePainum swaps the whole sprite through recreatePainumAuth, which spawns a
 * replacement, moves it into the old object's place and destroys the old sprite and object.
 * References taken earlier from getGameObject or getAESpriteBase therefore point at destroyed
 * objects after a number or face change. An optional PaiTouchArea hangs off the sprite and is
 * managed by enableTouchArea and disableTouchArea.
 */
using UnityEngine;
using DraveBex;

using MJM;

using ObjDisp;
//----------------------------------------------------------------------
/// @file Mahjong/ConsoleResource/Scripts/Game/Pai2D.cs
/// @brief Pai2D
//----------------------------------------------------------------------
namespace Game
{
    namespace Console
    {
        public class Pai2D
        {
            //! 2D指定牌のGameObject
            private GameObject m_gobj;
            //! 指定牌の牌番号
            private MJM.PaiNum m_painum;
            //! 裏面
            private bool m_is_closed;

            //! 2D用CompList
            private SpriteBase m_sprite;
            //! マスク状態
            private DispConfig.PaiMaskType m_mask_type;
            //! ツモ切りかどうか
            private bool m_is_tsumogiri;
            //! 鳴けないかどうか
            private bool m_is_unselectable;
            //! 役無し絶対に捨てられないかどうか
            private bool m_is_yakunashi;
            //! 相手リーチ宣言牌かつ振聴で通らない
            private bool m_is_anzen_pai;
            //! 他家リーチ後にツモ切り
            private bool m_is_same_pai;
            //! 他家リーチ後の現物
            private bool m_is_genbutsu;
            //! 役無しドラ牌
            private bool m_is_dora_pai;

            /// @brief タッチされているか。
            public PaiTouchArea m_pai_touch;

            /// <summary>
            /// Public per-tile status object created with the tile and filled in by callers; the
            /// mask logic in this class does not consult it.
            /// </summary>
            public MJM.DispPaiStatus Status = new MJM.DispPaiStatus();

            /// <summary>
            /// The parameterless constructor is private, so every tile must be built from an
            /// existing sprite through the constructor below.
            /// </summary>
            Pai2D() { }
            //----------------------------------------------------------------------
            /// @brief 2D牌情報のセット
            /// @param in_spr AESprite(in)
            /// @param in_painum 牌番号(in)
            //----------------------------------------------------------------------
            public Pai2D(AESprite in_spr, MJM.PaiNum in_painum)
            {
                // The GameObject and the sprite start as the same object, and recreatePainumAuth
                // later replaces both together, so m_gobj stays equal to m_sprite.gameObject.
                m_gobj = in_spr.gameObject;
                m_sprite = in_spr;
                m_painum = in_painum;
                m_is_closed = false;
                
                // The mask cache starts at NONE without writing the sprite color. The
                // unselectable, yakunashi and anzen flags are not assigned here and keep the C#
                // default of false.
                m_mask_type = DispConfig.PaiMaskType.NONE;
                m_is_tsumogiri = false;
                m_is_same_pai = false;
                m_is_genbutsu = false;
                m_is_dora_pai = false;
            }
            

            
            /// <summary>
            /// Every attribute setter below stores its flag and then calls updateMask. That call
            /// writes m_sprite.color whenever the resulting mask type differs from the cached one,
            /// so m_sprite must be set at that point.
            /// </summary>
            public bool IsTsumogiri
            {
                set
                {
                    m_is_tsumogiri = value;
                    updateMask();
                }
                get
                {
                    return m_is_tsumogiri;
                }
            }
            public bool IsUnselectable
            {
                set
                {
                    m_is_unselectable = value;
                    updateMask();
                }
                get
                {
                    return m_is_unselectable;
                }
            }
            public bool IsYakunashi
            {
                set
                {
                    m_is_yakunashi = value;
                    updateMask();
                }
                get { return m_is_yakunashi; }
            }
            public bool IsAnzenPai
            {
                set
                {
                    m_is_anzen_pai = value;
                    updateMask();
                }
                get {
                    return m_is_anzen_pai;
                }
            }
            public bool IsSamePai
            {
                set
                {
                    m_is_same_pai = value;
                    updateMask();
                }
                get {
                    return m_is_same_pai;
                }
            }
            public bool IsGenbutsu
            {
                set
                {
                    m_is_genbutsu = value;
                    updateMask();
                }
                get { return m_is_genbutsu; }
            }
            public bool IsDoraPai
            {
                set
                {
                    m_is_dora_pai = value;
                    updateMask();
                }
                get
                {
                    return m_is_dora_pai;
                }
            }
            


            // 破棄
            public void OnDestroy()
            {
                // Teardown order matters: the touch area and mask color are cleared while m_sprite
                // is still referenced, because clearMaskColor writes m_sprite.color without a null
                // check. Only after that are the reference dropped and the GameObject destroyed.
                disableTouchArea();
                clearMaskColor();
                if (null != m_sprite) {
                    m_sprite = null;
                }

                // GameObjectを破棄する
                GameObject.Destroy(m_gobj);
                m_gobj = null;
            }

            // GameObjectの取得
            public GameObject getGameObject()
            {
                return m_gobj;
            }

            // AEKit Spriteの取得
            public SpriteBase getAESpriteBase()
            {
                return m_sprite;
            }

            public MJM.PaiNum getPaiNum()
            {
                return m_painum;
            }

            /// @brief 牌番号の変更
            public void changePainum(MJM.PaiNum in_painum, bool in_is_closed = false)
            {
                // Returns without rebuilding when neither the number nor the face-down state
                // changes, so repeated calls with the same values never respawn the sprite.
                if (in_painum == m_painum && in_is_closed == m_is_closed) return;
                m_painum = in_painum;
                m_is_closed = in_is_closed;
                // A face-down tile is rebuilt from PN_JIHAI_MAX instead of its real number, while
                // m_painum keeps the real number, so getPaiNum still reports the hidden tile.
                if ( m_is_closed )
                {
                    recreatePainumAuth(MJM.PaiNum.PN_JIHAI_MAX);
                }
                else
                {
                    recreatePainumAuth(in_painum);
                }
            }
            
            public bool IsClosed{ get { return m_is_closed; } }
            /// <summary>
            /// Rebuilds only when the flag actually changes, passing the current number with the
            /// new face to changePainum, which also stores m_is_closed itself.
            /// </summary>
            public void setCloseFlag(bool in_flag = true)
            {
                if(in_flag != m_is_closed) {
                    changePainum(m_painum, in_flag);
                }
                m_is_closed = in_flag;

            }

            /// <summary>
            /// Every flag is cleared by direct assignment and a single updateMask follows, so the
            /// sprite is recolored at most once instead of once per property setter.
            /// </summary>
            public void resetAttributeFlags()
            {
                // 属性フラグclear
                m_is_tsumogiri = false;
                m_is_unselectable = false;
                m_is_yakunashi = false;
                m_is_anzen_pai = false;
                m_is_same_pai = false;
                m_is_genbutsu = false;
                m_is_dora_pai = false;
                updateMask();
            }

            /// @brief 座標の指定
            public void setPosition(float in_x, float in_y)
            {
                // for DEBUG
                if (null == m_gobj) {
                    return;
                }
                // Z is forced to 0, so the tile sits in its parent's plane regardless of any
                // earlier depth.
                m_gobj.transform.localPosition = new Vector3(in_x, in_y, 0.0f);
            }

            // 座標の取得
            public Vector3 getPosition()
            {
                // for DEBUG
                if (null == m_gobj) {
                    return Vector3.zero;
                }
                // The position is local to the parent transform; a missing object yields the zero
                // vector instead of throwing.
                return m_gobj.transform.localPosition;
            }

            //----------------------------------------------------------------------
            /// @brief 牌中心点へのオフセット座標。
            /// @param[in] in_base_anchor 親オブジェクトのアンカーポイント。
            /// @return オフセット。
            //----------------------------------------------------------------------
            public Vector3 getChildCenterOffset(LayoutPivot in_base_anchor)
            {
                // for DEBUG
                if (null == m_gobj) {
                    return Vector3.zero;
                }
                if (null == m_sprite) {
                    return Vector3.zero;
                }
                
                // The offset runs from the parent anchor to the tile centre, using half the sprite
                // content size per axis with the sign taken from the anchor side; Center pivots
                // leave that axis at 0. Example: contentSize (40, 60) with TopLeft gives (20,
                // -30), with BottomRight gives (-20, 30), and with MiddleCenter gives (0, 0).
                Vector3 center_offset = Vector3.zero;
                
                // X軸
                switch (in_base_anchor)
                {
                    case LayoutPivot.TopLeft:
                    case LayoutPivot.MiddleLeft:
                    case LayoutPivot.BottomLeft:
                        center_offset.x = m_sprite.contentSize.x * 0.5f;
                        break;
                    case LayoutPivot.TopRight:
                    case LayoutPivot.MiddleRight:
                    case LayoutPivot.BottomRight:
                        center_offset.x = -m_sprite.contentSize.x * 0.5f;
                        break;
                }
                
                // Y軸
                switch (in_base_anchor)
                {
                    case LayoutPivot.TopLeft:
                    case LayoutPivot.TopCenter:
                    case LayoutPivot.TopRight:
                        center_offset.y = -m_sprite.contentSize.y * 0.5f;
                        break;
                    case LayoutPivot.BottomLeft:
                    case LayoutPivot.BottomCenter:
                    case LayoutPivot.BottomRight:
                        center_offset.y = m_sprite.contentSize.y * 0.5f;
                        break;
                }
                
                return center_offset;
            }
            
            /// @brief スケールを指定
            public void setScale(float in_x, float in_y)
            {
                // for DEBUG
                if (null == m_gobj) {
                    return;
                }
                // The Z scale is also written as 0 here, not kept from the previous scale.
                m_gobj.transform.localScale = new Vector3(in_x, in_y, 0.0f);
            }

            /// @brief 可視状態にする
            public void setVisible()
            {
                if (null == m_sprite) {
                    return;
                }
                // Reactivating calls updateMask; because setInvisible left the cached type at
                // NONE, any active flag's color is painted again.
                m_sprite.gameObject.SetActive(true);
                updateMask(); 
            }
            
            /// @brief 不可視状態にする
            public void setInvisible()
            {
                if (null == m_sprite) {
                    return;
                }
                // Hiding also resets the mask color and removes the touch area, so a hidden tile
                // cannot be touched and needs enableTouchArea again after being shown.
                m_sprite.gameObject.SetActive(false);

                clearMaskColor();
                disableTouchArea();
            }
            
            /// @brief マスクをかける。
            private void updateMask()
            {
                // Picks exactly one mask by fixed priority: face-down means no mask, then same
                // tile, genbutsu, anzen, dora (split on tsumogiri), unselectable, yakunashi,
                // tsumogiri. Example: dora and tsumogiri both set give TSUMOGIRI_DORA, but adding
                // genbutsu gives GENBUTSU, since that branch is tested first.
                DispConfig.PaiMaskType old_type = m_mask_type;


                if (IsClosed) {
                    m_mask_type = DispConfig.PaiMaskType.NONE;
                } else if (IsSamePai) {
                    m_mask_type = DispConfig.PaiMaskType.SAME_PAI;
                } else if (IsGenbutsu) {
                    m_mask_type = DispConfig.PaiMaskType.GENBUTSU;
                } else if (IsAnzenPai) {
                    m_mask_type = DispConfig.PaiMaskType.ANZEN_PAI;
                } else if (IsDoraPai) {
                    if (IsTsumogiri) {
                        m_mask_type = DispConfig.PaiMaskType.TSUMOGIRI_DORA;
                    } else {
                        m_mask_type = DispConfig.PaiMaskType.DORA_PAI;
                    }
                } else if (IsUnselectable) {
                    m_mask_type = DispConfig.PaiMaskType.UNSELECTABLE;
                } else if (IsYakunashi) {
                    m_mask_type = DispConfig.PaiMaskType.YAKUNASHI;
                } else if (IsTsumogiri) {
                    m_mask_type = DispConfig.PaiMaskType.TSUMOGIRI;
                } else {
                    m_mask_type = DispConfig.PaiMaskType.NONE;
                }

                // The color is written only when the type differs from the cached m_mask_type, so
                // the cache must always match what the sprite currently shows.
                if (m_mask_type != old_type) {
                    m_sprite.color = DispConfig.getPaiMaskColor(m_mask_type);
                }
                
            }


            /// <summary>
            /// Forces NONE and its color unconditionally, bypassing the change check in updateMask,
            /// so the cache and the sprite color are back in step.
            /// </summary>
            void clearMaskColor()
            {
                m_mask_type = DispConfig.PaiMaskType.NONE;
                m_sprite.color = DispConfig.getPaiMaskColor(m_mask_type);
            }

            //--------------------------------------------------
            //! @name タッチオブジェクト管理
            //@{
            //--------------------------------------------------

            ////////////////////////////////////////////////////////////
            /// @name PaiTouchArea生成/破棄部
            //@{

            //----------------------------------------------------------
            /// @brief 牌タッチオブジェクト生成部
            /// @param[in] in_rect_ofs        サイズオフセット。(sprite.ContentSpriteHeight * in_rect_ofs.size.height)
            /// @param[in] in_touch_begin_func   タッチ開始時ハンドラ。
            /// @param[in] in_touch_move_func    タッチ移動時ハンドラ。
            /// @param[in] in_touch_end_func     タッチ終了時ハンドラ。
            /// @param[in] in_identifier         識別子。
            /// @retval    true                   成功。
            /// @retval    false                  失敗。
            //----------------------------------------------------------
            public bool enableTouchArea(RectOffset in_rect_ofs = null,
                PaiTouchArea.OnTouchFunc in_touch_begin_func = null,
                PaiTouchArea.OnTouchFunc in_touch_move_func = null,
                PaiTouchArea.OnTouchFunc in_touch_end_func = null,
                PaiTouchArea.Identifier in_identifier = null)
            {

                // すでに生成済みなら何もしない。
                if (null != m_pai_touch) return false;

                // sprite未生成なら何もしない。
                if (null == m_sprite) return false;

                // タッチオブジェクトを生成する。
                m_pai_touch = new PaiTouchArea(m_sprite.name);


                // 牌スプライトを親にセットする（デフォルトオフセット0）
                m_pai_touch.enableTouchArea(m_sprite, in_rect_ofs,
                    in_touch_begin_func, in_touch_move_func, in_touch_end_func, in_identifier);

                // True means a new touch area was created and parented to the sprite; false means
                // one already existed or there was no sprite, and nothing changed.
                return true;
            }

            //----------------------------------------------------------
            /// @brief 牌タッチオブジェクト破棄部。
            //----------------------------------------------------------
            public void disableTouchArea()
            {
                // タッチオブジェクトが無ければ何もしない。
                if (null == m_pai_touch) return;

                // The reference is dropped after disabling so that enableTouchArea can create a
                // fresh area later.
                m_pai_touch.disableTouchArea();

                m_pai_touch = null;

            }
            //@}

            //----------------------------------------------------------
            /// @brief 牌タッチオブジェクト再設定関数。
            /// @param[in] in_rect_ofs サイズオフセット（Sprite.ContentheightDimension * in_rect_ofs.size.height）。
            /// @retval true 成功。
            /// @retval false 失敗。
            //----------------------------------------------------------
            public bool resizeTouchArea(RectOffset in_rect_ofs)
            {
                // すでに生成済みなら何もしない。
                if (null == m_pai_touch) return false;

                // sprite未生成なら何もしない。
                if (null == m_sprite) return false;

                // Works only on an existing touch area against the current sprite; it returns
                // false and does nothing before enableTouchArea or after disableTouchArea.
                m_pai_touch.resizeTouchArea(m_sprite, in_rect_ofs);

                return true;
            }
            //@}
            //--------------------------------------------------
           
            // 牌番号による四角を変更
            private bool recreatePainumAuth(MJM.PaiNum in_painum)
            {
                // Returns false before any change when the tile's object is already gone.
                if (null == m_gobj) {
                    return false;
                }
                // The cached mask type goes back to NONE because the masked sprite is about to be
                // replaced.
                m_mask_type = DispConfig.PaiMaskType.NONE;
                

                // 牌番号から適切な名前を割り当てる
                string name = PaiData.PaiNumToString(in_painum);
                // もし空だったら裏画像
                if (name == string.Empty )
                {
                    name = "URA";
                }
                
                // The replacement must be spawned before the old sprite is destroyed, because its
                // priority is read from m_sprite here and its anchor point and manager are read
                // just below.
                AESprite new_sprite = GameConsole.spawnSpriteParts2D(name, new Vector2(0.0f, 0.0f),m_sprite.priority, LayoutPivot.MiddleCenter, LayoutBase.BOTTOM_RIGHT);
                // If spawning fails, returns false with the old sprite and object left in place.
                if ( null == new_sprite ) return false;

                bool reconnect = true;

                // フォルダ構造をそのままにGameObjectの付け替えを行う
                ObjDispUtil.setupToSnatchObject(new_sprite.gameObject, m_gobj, reconnect);
                // Anchor point and manager are copied from the old sprite while it still exists.
                new_sprite.anchorPoint = m_sprite.anchorPoint;
                new_sprite.manager = m_sprite.manager;

                // AEKit spriteを破棄
                if (null != m_sprite) {
                    // The sprite component and then its GameObject are destroyed immediately
                    // rather than at frame end, after which both fields are pointed at the new
                    // sprite.
                    GameObject.DestroyImmediate(m_sprite);
                    m_sprite = null;
                }
                // GameObjectを破棄
                GameObject.DestroyImmediate(m_gobj);
                m_gobj = null;

                m_gobj = new_sprite.gameObject;
                m_sprite = new_sprite;

                return true;
            }
        }
    }
}
