/*
 * Models one animated layer of a composition. It holds per-axis property curves, timing, flags and
 * a source item (footage or a nested composition), and from them derives world-space values for
 * rendering and audio. Each derived value (inner times and flags, color, blending, matrix, volume)
 * is built from the parent composition's values and guarded by a bit in m_dirty. Reading it clears
 * that bit, so it is recomputed only after a setter, a parent change, Update or PlayUpdate marks
 * it again. Update and PlayUpdate reset every bit, then pass the call to the source item while the
 * layer is in its time range with audio or video active. PlayUpdate also reports enter, marker and
 * leave events to a callback, while GenerateSprite and GetBounds forward drawing and bounds
 * requests to the source.
 */
using System.Collections.Generic;

namespace AE.Impl
{
    // Layer
    public class Layer : ILayer
    {
        // common
        private string m_name;
        private string m_comment;
        private LayerFlags m_layerFlags;
        private LayerType m_layerType;
        private Quality m_quality;
        private Blending m_blending;
        private TrackMatte m_trackmatte;
        /// <summary>
        /// Start of the layer's time range, in parent composition time; together with m_duration it
        /// bounds time_in_range, and it anchors the linear inner-time mapping.
        /// </summary>
        private float m_inPoint;
        /// <summary>
        /// Length of the time range; a negative value places the range before m_inPoint instead of
        /// after it.
        /// </summary>
        private float m_duration;
        private float m_offsetTime;
        /// <summary>
        /// Divisor and offset of the linear mapping from parent time to inner time, used only while
        /// there is no time-remap curve.
        /// </summary>
        private float m_stretchTime;
        // property
        private AnimKey[] m_prAnchorPointX;
        private AnimKey[] m_prAnchorPointY;
        private AnimKey[] m_prAnchorPointZ;
        private AnimKey[] m_prPositionX;
        private AnimKey[] m_prPositionY;
        private AnimKey[] m_prPositionZ;
        private AnimKey[] m_prOrientationX;
        private AnimKey[] m_prOrientationY;
        private AnimKey[] m_prOrientationZ;
        private AnimKey[] m_prRotateX;
        private AnimKey[] m_prRotateY;
        private AnimKey[] m_prRotateZ;
        private AnimKey[] m_prScaleX;
        private AnimKey[] m_prScaleY;
        private AnimKey[] m_prScaleZ;
        private AnimKey[] m_prOpacity;
        /// <summary>
        /// When non-null this curve replaces the linear time mapping: inner time is the curve
        /// evaluated at the parent's time.
        /// </summary>
        private AnimKey[] m_prTimeRemap;
        /// <summary>
        /// Audio levels in decibels; a null curve leaves that channel of the parent's volume
        /// unscaled.
        /// </summary>
        private AnimKey[] m_prAudioLevelR;
        private AnimKey[] m_prAudioLevelL;
        private List<Marker> m_prMarker;
        private List<TextDoc> m_prTextDoc;
        /// <summary>
        /// Extra named properties read by GetPropertyValue, which uses only the first key of each.
        /// </summary>
        private Dictionary<string, Property> m_properties;
        private IComposition m_parentComp;
        private ILayer m_parentLayer;
        /// <summary>
        /// Footage or composition drawn by this layer; attaching sets its parentLayer to this
        /// layer, and Dispose disposes it.
        /// </summary>
        private IItem m_sourceItem;
        // buffered
        private DirtyFlags m_dirty;
        /// <summary>
        /// Cached results below stay valid only while their matching m_dirty bit is clear.
        /// </summary>
        private float m_innerPrevTime;
        private float m_innerCurrTime;
        private UnityEngine.Color m_globalColor;
        private Blending m_globalBlending;
        private LayerFlags m_globalLayerFlags;
        private UnityEngine.Matrix4x4 m_globalMatrix;
        private UnityEngine.Vector2 m_globalVolume;

        public Layer()
        {
            // Start with every cache stale so the first read of any global value computes it.
            m_dirty = DirtyFlags.All;
        }

        public virtual void Dispose()
        {
            // The source item is disposed as owned by this layer; the link to the parent
            // composition is left as it is.
            if (m_sourceItem != null)
            {
                m_sourceItem.Dispose();
                m_sourceItem = null;
            }
            if (m_prMarker != null)
			{
                m_prMarker.Clear();
                m_prMarker = null;
            }
            if (m_prTextDoc != null)
			{
                m_prTextDoc.Clear();
                m_prTextDoc = null;
            }
        }

        private void setdirty(DirtyFlags f)
        {
            m_dirty |= f;
        }

        /// <summary>
        /// Test-and-clear: returns true at most once per marking of any bit in f, so the caller
        /// must refresh its cache inside that branch or the old value stays.
        /// </summary>
        private bool chkdirty(DirtyFlags f)
        {
            if ((m_dirty & f) != 0)
            {
                m_dirty &= ~f;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Half-open range in parent time. With inPoint 2 and duration 3 the range is [2, 5); with
        /// inPoint 5 and duration -2 it is [3, 5). The end point is excluded either way.
        /// </summary>
        private bool time_in_range(float time)
        {
            if (m_duration < 0)
                return m_inPoint + m_duration <= time && time < m_inPoint;
            return m_inPoint <= time && time < m_inPoint + m_duration;
        }

        #region evaluate property
        /// <summary>
        /// Evaluates a curve at the parent composition's current inner time; unlike the next
        /// overload it has no default for a null curve.
        /// </summary>
        private float evalprop(AnimKey[] keys)
        {
            return Math.EvalAnimCurve(keys, m_parentComp.innerTime);
        }
        /// <summary>
        /// Returns defValue when no curve has been set, so audio levels and time remap read 0 until
        /// one is.
        /// </summary>
        private float evalprop(AnimKey[] keys, float defValue)
        {
            if (keys != null)
                return Math.EvalAnimCurve(keys, m_parentComp.innerTime);
            return defValue;
        }
        /// <summary>
        /// Reads a named property's first key value, not a time-evaluated one; the stored Property
        /// must be a Property&lt;AnimKey&gt; or the cast throws, and an empty key array cannot be
        /// read.
        /// </summary>
        private float evalprop(string name, float defValue)
        {
            Property prop;
            if (m_properties.TryGetValue(name, out prop))
            {
                return ((Property<AnimKey>)prop).keys[0].value;
            }
            return defValue;
        }
        #endregion

        /// <summary>
        /// Replaces the whole curve with a single key at time 0, discarding any loaded animation;
        /// callers mark the matching dirty bit themselves.
        /// </summary>
        private void setprop(ref AnimKey[] keys, float value)
        {
            keys = new AnimKey[]{new AnimKey(0, value, 0, 0)};
        }

        /// <summary>
        /// Inner times and effective flags are recomputed together under the Flags bit because both
        /// depend on the same timing fields and parent state.
        /// </summary>
        private void update_time_and_flags()
        {
            if (chkdirty(DirtyFlags.Flags))
            {
                // Times come from the parent composition, so it must be set before any
                // time-dependent read.
                float prevTime = m_parentComp.innerPrevTime;
                float currTime = m_parentComp.innerTime;

                if (m_prTimeRemap != null) // timeRemap
                {
                    // Remapped: the curve maps parent time straight to inner time, so inPoint,
                    // stretchTime and offsetTime are ignored.
                    m_innerPrevTime = Math.EvalAnimCurve(m_prTimeRemap, prevTime);
                    m_innerCurrTime = Math.EvalAnimCurve(m_prTimeRemap, currTime);
                }
                else
                {
                    // Linear mapping: with parent time 3, inPoint 1, stretchTime 2 and offsetTime
                    // 0.5 the inner time is (3 - 1) / 2 + 0.5 = 1.5.
                    m_innerPrevTime = (prevTime - m_inPoint) / m_stretchTime + m_offsetTime;
                    m_innerCurrTime = (currTime - m_inPoint) / m_stretchTime + m_offsetTime;
                }

                // Effective flags merge the layer's own flags with the parent's: video and audio
                // survive only if the parent has them, and 3D is forced on when the parent is 3D.
                LayerFlags pcflags = m_parentComp.globalLayerFlags;
                LayerFlags ownflags = this.layerFlags;
                if ((pcflags & LayerFlags.VideoActive) == 0)
                {
                    ownflags &= ~LayerFlags.VideoActive;
                }
                if ((pcflags & LayerFlags.AudioActive) == 0)
                {
                    ownflags &= ~LayerFlags.AudioActive;
                }
                if ((pcflags & LayerFlags.LayerIs3D) != 0)
                {
                    ownflags |= LayerFlags.LayerIs3D;
                }
                // Outside the time range both audio and video are switched off; the range test
                // uses parent time, not inner time.
                if ((ownflags & LayerFlags.AudioVideoActive) != 0)
                {
                    if (!time_in_range(currTime))
                    {
                        ownflags &= ~LayerFlags.AudioVideoActive;
                    }
                }
                m_globalLayerFlags = ownflags;
            }
        }

        #region implement ILayer
        public virtual IItem sourceItem
        {
            get { return m_sourceItem; }
            set
            {
                if (m_sourceItem != value)
                {
                    // The old item is unlinked and m_sourceItem cleared first, so a rejected new
                    // value leaves the layer with no source rather than the old one; the old item
                    // is not disposed here.
                    IItem olditem = m_sourceItem;
                    m_sourceItem = null;
                    if (olditem != null)
                    {
                        switch (olditem.itemType)
                        {
                            case ItemType.Footage: ((IFootage)olditem).parentLayer = null; break;
                            case ItemType.Comp: ((IComposition)olditem).parentLayer = null; break;
                        }
                    }
                    if (value != null)
                    {
                        switch (value.itemType)
                        {
                            case ItemType.Footage:
                                // Footage may back AV or Text layers and a composition only AV
                                // layers; any other pairing or item type throws.
                                if (m_layerType == LayerType.AV || m_layerType == LayerType.Text)
                                {
                                    m_sourceItem = value;
                                    ((IFootage)m_sourceItem).parentLayer = this;
                                }
                                else
                                {
                                    throw new System.Exception("AE.Layer.sourceItem layerType not AV");
                                }
                                break;
                            case ItemType.Comp:
                                if (m_layerType == LayerType.AV)
                                {
                                    m_sourceItem = value;
                                    ((IComposition)m_sourceItem).parentLayer = this;
                                }
                                else
                                {
                                    throw new System.Exception("AE.Layer.sourceItem layerType not AV");
                                }
                                break;
                            default:
                                throw new System.Exception("AE.Layer.sourceItem invalid itemType");
                        }
                    }
                }
            }
        }

        public virtual float innerPrevTime
        {
            get
            {
                // Refreshes inner times and flags when Flags is marked, then returns the cached
                // value.
                update_time_and_flags();
                return m_innerPrevTime;
            }
        }

        public virtual float innerTime
        {
            get
            {
                update_time_and_flags();
                return m_innerCurrTime;
            }
        }

        public virtual UnityEngine.Color globalColor
        {
            get
            {
                // Only alpha changes: the parent's color with its alpha multiplied by the opacity
                // curve at parent time, e.g. parent alpha 0.8 and opacity 0.5 give 0.4.
                if (chkdirty(DirtyFlags.Opacity))
                {
                    float alpha = Math.EvalAnimCurve(m_prOpacity, m_parentComp.innerTime);
                    m_globalColor = m_parentComp.globalColor;
                    m_globalColor.a *= alpha;
                }
                return m_globalColor;
            }
        }

        public virtual Blending globalBlending
        {
            get
            {
                if (chkdirty(DirtyFlags.Blend))
                {
                    // Inherit defers to the parent composition's effective blending.
                    m_globalBlending = m_blending != Blending.Inherit ? m_blending : m_parentComp.globalBlending;
                }
                return m_globalBlending;
            }
        }

        public virtual LayerFlags globalLayerFlags
        {
            get
            {
                update_time_and_flags();
                return m_globalLayerFlags;
            }
        }

        public virtual UnityEngine.Matrix4x4 globalMatrix
        {
            get
            {
                if (chkdirty(DirtyFlags.Matrix))
                {
                    // The chain starts from the parent layer's matrix when there is one, so
                    // parented layers follow it; otherwise it starts from the composition's.
                    if (m_parentLayer != null)
                    {
                        // Reading the parent layer's globalMatrix may recompute it first, so a
                        // parent chain is evaluated on demand from the top down.
                        m_globalMatrix = m_parentLayer.globalMatrix;
                    }
                    else
                    {
                        m_globalMatrix = m_parentComp.globalMatrix;
                    }

                    // evaluate properties using parent composition's time
                    float t = m_parentComp.innerTime;
                    float apx = Math.EvalAnimCurve(m_prAnchorPointX, t);
                    float apy = Math.EvalAnimCurve(m_prAnchorPointY, t);
                    float apz = Math.EvalAnimCurve(m_prAnchorPointZ, t);
                    float px = Math.EvalAnimCurve(m_prPositionX, t);
                    float py = Math.EvalAnimCurve(m_prPositionY, t);
                    float pz = Math.EvalAnimCurve(m_prPositionZ, t);
                    float ox = Math.EvalAnimCurve(m_prOrientationX, t);
                    float oy = Math.EvalAnimCurve(m_prOrientationY, t);
                    float oz = Math.EvalAnimCurve(m_prOrientationZ, t);
                    float rx = Math.EvalAnimCurve(m_prRotateX, t);
                    float ry = Math.EvalAnimCurve(m_prRotateY, t);
                    float rz = Math.EvalAnimCurve(m_prRotateZ, t);
                    float sx = Math.EvalAnimCurve(m_prScaleX, t);
                    float sy = Math.EvalAnimCurve(m_prScaleY, t);
                    float sz = Math.EvalAnimCurve(m_prScaleZ, t);

                    // Unity left-handed, clockwise
                    // AE right-handed, counter-clockwise
                    int posori = 0;
                    // Reading globalLayerFlags may refresh the Flags cache; look-at orientation
                    // applies only to 3D layers that also have LookAtCamera.
                    LayerFlags flags = this.globalLayerFlags;
                    if ((flags & LayerFlags.LayerIs3D) != 0)
                    {
                        if ((flags & LayerFlags.LookAtCamera) != 0)
                        {
                            posori = 1;
                        }
                    }

                    // look-at-camera: translate, then rotate the layer to face the camera
                    if (posori == 1)
                    {
                        // Position is applied first so the translation column holds the layer's
                        // origin when the direction to the eye is computed.
                        Math.Translate(ref m_globalMatrix, px, py, pz);

                        UnityEngine.Vector3 eye = globalCamera;
                        // z points from the layer origin to the camera; m03, m13 and m23 are the
                        // matrix's translation column.
                        UnityEngine.Vector3 z = new UnityEngine.Vector3(eye.x - m_globalMatrix.m03, eye.y - m_globalMatrix.m13, eye.z - m_globalMatrix.m23);
                        z.Normalize();

                        // Builds a basis around z using (0, -1, 0) as the up reference; if z is
                        // parallel to that reference, Unity's Normalize leaves x as the zero
                        // vector.
                        UnityEngine.Vector3 x = UnityEngine.Vector3.Cross(new UnityEngine.Vector3(0, -1, 0), z);
                        x.Normalize();
                        UnityEngine.Vector3 y = UnityEngine.Vector3.Cross(z, x);
                        y.Normalize();

                        // The axes are taken through the inverse of the accumulated matrix so that
                        // multiplying rotate on the right expresses them in the layer's local
                        // frame; they are normalized again because that matrix can include scale.
                        UnityEngine.Matrix4x4 inv = m_globalMatrix.inverse;
                        x = Math.Transform(ref inv, x);
                        y = Math.Transform(ref inv, y);
                        z = Math.Transform(ref inv, z);
                        x.Normalize();
                        y.Normalize();
                        z.Normalize();

                        UnityEngine.Matrix4x4 rotate = UnityEngine.Matrix4x4.identity;
                        // The three axes become the columns of the rotation block.
                        rotate.m00 = x.x; rotate.m01 = y.x; rotate.m02 = z.x;
                        rotate.m10 = x.y; rotate.m11 = y.y; rotate.m12 = z.y;
                        rotate.m20 = x.z; rotate.m21 = y.z; rotate.m22 = z.z;

                        // Post-multiplying places the look-at rotation after the position
                        // translation and before orientation and rotation.
                        m_globalMatrix *= rotate;
                    }
                    else
                    {
                        Math.Translate(ref m_globalMatrix, px, py, pz);
                    }

                    // Orientation is applied before rotation, each in X, Y, Z order, and zero
                    // angles are skipped; changing this order changes the resulting pose.
                    if (ox != 0)
                    {
                        Math.RotateX(ref m_globalMatrix, ox);
                    }
                    if (oy != 0)
                    {
                        Math.RotateY(ref m_globalMatrix, oy);
                    }
                    if (oz != 0)
                    {
                        Math.RotateZ(ref m_globalMatrix, oz);
                    }
                    if (rx != 0)
                    {
                        Math.RotateX(ref m_globalMatrix, rx);
                    }
                    if (ry != 0)
                    {
                        Math.RotateY(ref m_globalMatrix, ry);
                    }
                    if (rz != 0)
                    {
                        Math.RotateZ(ref m_globalMatrix, rz);
                    }
                    // Scale and then the negated anchor point are applied after every rotation.
                    if (posori <= 1)
                    {
                        Math.Scale(ref m_globalMatrix, sx, sy, sz);
                        Math.Translate(ref m_globalMatrix, -apx, -apy, -apz);
                    }
                }
                return m_globalMatrix;
            }
        }

        public virtual UnityEngine.Vector3 globalCamera
        {
            // Delegates to the parent composition.
            get { return m_parentComp.globalCamera; }
        }

        public virtual UnityEngine.Vector2 globalVolume
        {
            get
            {
                // Each channel is scaled by 10 raised to the level divided by 20. A level of 0
                // keeps the volume unchanged. A level of -20 multiplies it by 0.1. Channel
                // x takes R and channel y takes L. A null curve leaves the parent's value as it
                // is.
                if (chkdirty(DirtyFlags.Volume))
                {
                    // Each recompute starts again from the parent's volume, so levels do not pile
                    // up across frames.
                    m_globalVolume = m_parentComp.globalVolume;

                    // evaluate property using parent composition's time
                    float t = m_parentComp.innerTime;

                    // Audio Level dB to linear
                    if (m_prAudioLevelR != null)
                    {
                        float alr = Math.EvalAnimCurve(m_prAudioLevelR, t);
                        float volr = (float)System.Math.Pow(10, alr / 20);
                        m_globalVolume.x *= volr;
                    }
                    if (m_prAudioLevelL != null)
                    {
                        float all = Math.EvalAnimCurve(m_prAudioLevelL, t);
                        float voll = (float)System.Math.Pow(10, all / 20);
                        m_globalVolume.y *= voll;
                    }
                }
                return m_globalVolume;
            }
        }

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public virtual string comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }

        public virtual LayerType layerType
        {
            get { return m_layerType; }
            set { m_layerType = value; }
        }

        public virtual LayerFlags layerFlags
        {
            get { return m_layerFlags; }
            set
            {
                // Only a real change marks Flags, so assigning the same value keeps the cache.
                if (m_layerFlags != value)
                {
                    m_layerFlags = value;
                    setdirty(DirtyFlags.Flags);
                }
            }
        }

        public virtual bool videoActive
        {
            // Reads the layer's own flag, not the effective one that globalLayerFlags reports.
            get { return (m_layerFlags & LayerFlags.VideoActive) != 0; }
            // Goes through layerFlags so the Flags cache gets marked.
            set { if (value) layerFlags |= LayerFlags.VideoActive; else layerFlags &= ~LayerFlags.VideoActive; }
        }

        public virtual bool audioActive
        {
            get { return (m_layerFlags & LayerFlags.AudioActive) != 0; }
            set { if (value) layerFlags |= LayerFlags.AudioActive; else layerFlags &= ~LayerFlags.AudioActive; }
        }

        public virtual Quality quality
        {
            get { return m_quality; }
            set {  m_quality = value; }
        }

        public virtual Blending blending
        {
            get { return m_blending; }
            set 
            { 
                if (m_blending != value)
                {
                    m_blending = value;
                    setdirty(DirtyFlags.Blend);
                }
            }
        }

        public virtual TrackMatte trackmatte
        {
            get { return m_trackmatte; }
            set { m_trackmatte = value; }
        }

        public virtual float inPoint
        {
            get { return m_inPoint; }
            set 
            {
                // inPoint, duration, stretchTime and offsetTime all feed the time range and the
                // linear inner-time mapping, so each change marks Flags.
                if (m_inPoint != value)
                {
                    m_inPoint = value;
                    setdirty(DirtyFlags.Flags);
                }
            }
        }

        public virtual float duration
        {
            get { return m_duration; }
            set 
            {
                if (m_duration != value)
                {
                    m_duration = value;
                    setdirty(DirtyFlags.Flags);
                }
            }
        }

        public virtual float stretchTime
        {
            get { return m_stretchTime; }
            set 
            {
                if (m_stretchTime != value)
                {
                    m_stretchTime = value;
                    setdirty(DirtyFlags.Flags);
                }
            }
        }

        public virtual float offsetTime
        {
            get { return m_offsetTime; }
            set 
            {
                if (m_offsetTime != value)
                {
                    m_offsetTime = value;
                    setdirty(DirtyFlags.Flags);
                }
            }
        }

        public virtual IComposition parentComp
        {
            get { return m_parentComp; }
            set
            {
                // Detaches from the old composition by index and also clears parentLayer, which
                // must belong to the same composition.
                if (m_parentComp != null)
                {
                    int i = m_parentComp.GetLayerIndex(this);
                    if (i >= 0)
                    {
                        m_parentComp.RemoveAtLayer(i);
                    }
                    m_parentComp = null;
                    m_parentLayer = null;
                }
                if (value != null)
                {
                    // The new composition must already list this layer; otherwise this throws and
                    // the layer is left with no parent composition.
                    if (value.ContainsLayer(this))
                    {
                        m_parentComp = value;
                    }
                    else
                    {
                        throw new System.Exception("AE.Layer.parentComp set");
                    }
                }
                // Every cache derives from the parent, so all of them are marked.
                setdirty(DirtyFlags.All);
            }
        }

        public virtual ILayer parentLayer
        {
            get { return m_parentLayer; }
            set 
            {
                // The parent layer must belong to this layer's composition, so setting it before
                // parentComp throws.
                if (m_parentComp != null && m_parentComp.ContainsLayer(value))
                {
                    m_parentLayer = value;
                }
                else
                {
                    throw new System.Exception("AE.Layer.parentLayer set");
                }
                setdirty(DirtyFlags.All);
            }
        }

        public virtual float anchorPointX
        {
            // Getters evaluate the curve at the parent's current time; setters replace it with a
            // constant and mark the matrix stale.
            get { return evalprop(m_prAnchorPointX); }
            set 
            {
                setprop(ref m_prAnchorPointX, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float anchorPointY
        {
            get { return evalprop(m_prAnchorPointY); }
            set 
            {
                setprop(ref m_prAnchorPointY, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float anchorPointZ
        {
            get { return evalprop(m_prAnchorPointZ); }
            set 
            {
                setprop(ref m_prAnchorPointZ, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual UnityEngine.Vector3 anchorPoint
        {
            // Combines the per-axis properties; the setter goes through each axis setter, so each
            // axis curve is reset.
            get { return new UnityEngine.Vector3(anchorPointX, anchorPointY, anchorPointZ); }
            set 
            {
                anchorPointX = value.x;
                anchorPointY = value.y;
                anchorPointZ = value.z;
            }
        }

        public virtual float positionX
        {
            get { return evalprop(m_prPositionX); }
            set
            {
                setprop(ref m_prPositionX, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float positionY
        {
            get { return evalprop(m_prPositionY); }
            set
            {
                setprop(ref m_prPositionY, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float positionZ
        {
            get { return evalprop(m_prPositionZ); }
            set
            {
                setprop(ref m_prPositionZ, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual UnityEngine.Vector3 position
        {
            get { return new UnityEngine.Vector3(positionX, positionY, positionZ); }
            set
            {
                positionX = value.x;
                positionY = value.y;
                positionZ = value.z;
            }
        }

        public virtual float orientationX
        {
            get { return evalprop(m_prOrientationX); }
            set
            {
                setprop(ref m_prOrientationX, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float orientationY
        {
            get { return evalprop(m_prOrientationY); }
            set
            {
                setprop(ref m_prOrientationY, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float orientationZ
        {
            get { return evalprop(m_prOrientationZ); }
            set
            {
                setprop(ref m_prOrientationZ, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual UnityEngine.Vector3 orientation
        {
            get { return new UnityEngine.Vector3(orientationX, orientationY, orientationZ); }
            set
            {
                orientationX = value.x;
                orientationY = value.y;
                orientationZ = value.z;
            }
        }

        public virtual float rotateX
        {
            get { return evalprop(m_prRotateX); }
            set
            {
                setprop(ref m_prRotateX, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float rotateY
        {
            get { return evalprop(m_prRotateY); }
            set
            {
                setprop(ref m_prRotateY, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float rotateZ
        {
            get { return evalprop(m_prRotateZ); }
            set
            {
                setprop(ref m_prRotateZ, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual UnityEngine.Vector3 rotate
        {
            get { return new UnityEngine.Vector3(rotateX, rotateY, rotateZ); }
            set 
            {
                rotateX = value.x;
                rotateY = value.y;
                rotateZ = value.z;
            }
        }

        public virtual float scaleX
        {
            get { return evalprop(m_prScaleX); }
            set
            {
                setprop(ref m_prScaleX, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float scaleY
        {
            get { return evalprop(m_prScaleY); }
            set
            {
                setprop(ref m_prScaleY, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual float scaleZ
        {
            get { return evalprop(m_prScaleZ); }
            set
            {
                setprop(ref m_prScaleZ, value);
                setdirty(DirtyFlags.Matrix);
            }
        }

        public virtual UnityEngine.Vector3 scale
        {
            get { return new UnityEngine.Vector3(scaleX, scaleY, scaleZ); }
            set 
            {
                scaleX = value.x;
                scaleY = value.y;
                scaleZ = value.z;
            }
        }

        public float opacity
        {
            get { return evalprop(m_prOpacity); }
            set
            {
                setprop(ref m_prOpacity, value);
                setdirty(DirtyFlags.Opacity);
            }
        }

        public virtual float timeRemap
        {
            // Reads 0 when no remap curve exists; setting a value installs a remap curve, which
            // from then on replaces the linear mapping in update_time_and_flags.
            get { return evalprop(m_prTimeRemap, 0); }
            set
            {
                setprop(ref m_prTimeRemap, value);
                setdirty(DirtyFlags.Flags);
            }
        }

        public virtual float audioLevelR
        {
            get { return evalprop(m_prAudioLevelR, 0); }
            set
            {
                // The audio level setters do not mark Volume; a new level shows up in globalVolume
                // after the next Update, PlayUpdate or parent change.
                setprop(ref m_prAudioLevelR, value);
            }
        }

        public virtual float audioLevelL
        {
            get { return evalprop(m_prAudioLevelL, 0); }
            set
            {
                setprop(ref m_prAudioLevelL, value);
            }
        }

        public virtual UnityEngine.Vector2 audioLevel
        {
            // x is the right channel and y the left, matching globalVolume.
            get { return new UnityEngine.Vector2(audioLevelR, audioLevelL); }
            set 
            {
                audioLevelR = value.x;
                audioLevelL = value.y;
            }
        }

        public virtual List<Marker> markers
        {
            get { return m_prMarker; }
            set { m_prMarker = value; }
        }

        public virtual List<TextDoc> textdocs
        {
            get { return m_prTextDoc; }
            set { m_prTextDoc = value; }
        }

        public virtual Dictionary<string, Property> properties
        {
            get { return m_properties; }
            set { m_properties = value; }
        }

        /// <summary>
        /// Installs loaded curves as given, null included, without marking any cache; they take
        /// effect once Update or PlayUpdate resets the dirty bits. An unknown id throws.
        /// </summary>
        public virtual void SetAnimation(CID cid, AnimKey[] keys)
        {
            switch (cid)
            {
                case CID.ADBE_AnchorPointX: m_prAnchorPointX = keys; break;
                case CID.ADBE_AnchorPointY: m_prAnchorPointY = keys; break;
                case CID.ADBE_AnchorPointZ: m_prAnchorPointZ = keys; break;
                case CID.ADBE_PositionX: m_prPositionX = keys; break;
                case CID.ADBE_PositionY: m_prPositionY = keys; break;
                case CID.ADBE_PositionZ: m_prPositionZ = keys; break;
                case CID.ADBE_OrientationX: m_prOrientationX = keys; break;
                case CID.ADBE_OrientationY: m_prOrientationY = keys; break;
                case CID.ADBE_OrientationZ: m_prOrientationZ = keys; break;
                case CID.ADBE_RotateX: m_prRotateX = keys; break;
                case CID.ADBE_RotateY: m_prRotateY = keys; break;
                case CID.ADBE_RotateZ: m_prRotateZ = keys; break;
                case CID.ADBE_ScaleX: m_prScaleX = keys; break;
                case CID.ADBE_ScaleY: m_prScaleY = keys; break;
                case CID.ADBE_ScaleZ: m_prScaleZ = keys; break;
                case CID.ADBE_Opacity: m_prOpacity = keys; break;
                case CID.ADBE_TimeRemapping: m_prTimeRemap = keys; break;
                case CID.ADBE_AudioLevelR: m_prAudioLevelR = keys; break;
                case CID.ADBE_AudioLevelL: m_prAudioLevelL = keys; break;
                default:
                    throw new System.Exception("invalid property type");
            }
        }

        public virtual float GetPropertyValue(string name, float defaultValue)
        {
            return evalprop(name, defaultValue);
        }

        public virtual ILayer FindLayerByName(string name)
        {
            // Depth-first: this layer first, then the layers of a source composition; footage
            // sources are not searched. With no source, Folder stands in as a type that matches no
            // case.
            if (m_name == name)
                return this;
            ItemType itemType = m_sourceItem != null ? m_sourceItem.itemType : ItemType.Folder;
            switch (itemType)
            {
                case ItemType.Comp:
                    return ((IComposition)m_sourceItem).FindLayerByName(name);
            }
            return null;
        }

        public virtual Marker FindMarkerByComment(string comment)
        {
            // Returns the first marker whose comment is equal, or null.
            foreach (Marker marker in m_prMarker)
            {
                if (marker.comment == comment)
                    return marker;
            }
            return null;
        }

        public virtual void Update()
        {
            // update internal time, flags, etc.
            m_dirty = DirtyFlags.All;

            // The range test and the effective flags both use the parent's current time; the
            // source is updated only while the layer is in range and audio or video is active.
            float t = m_parentComp.innerTime;

            bool range = time_in_range(t);
            if (range && m_sourceItem != null && (this.globalLayerFlags & LayerFlags.AudioVideoActive) != 0)
            {
                switch (m_sourceItem.itemType)
                {
                    case ItemType.Footage:
                        ((IFootage)m_sourceItem).Update();
                        break;
                    case ItemType.Comp:
                        ((IComposition)m_sourceItem).Update();
                        break;
                }
            }
        }

        public virtual void PlayUpdate(IPlayUpdateCallback callback)
        {
            // update internal time, flags, etc.
            m_dirty = DirtyFlags.All;
            // Refreshed up front so the globalLayerFlags read below reflects this frame.
            update_time_and_flags();

            float prev = m_parentComp.innerPrevTime;
            float curr = m_parentComp.innerTime;

            // Enter and leave come from comparing range membership at the previous and current
            // parent times. With range [2, 5), moving from 1.9 to 2.1 is an enter, moving from 4.9
            // to 5.0 is a leave, and a move within the range is neither.
            bool rangePrev = time_in_range(prev);
            bool rangeCurr = time_in_range(curr);

            bool enter = !rangePrev && rangeCurr;
            bool leave = rangePrev && !rangeCurr;

            // Callbacks run in this order: enter, markers, source update, leave.
            if (enter)
            {
                callback.OnLayerEnter(this);
            }

            if (m_prMarker != null)
            {
                for (var i = 0; i < m_prMarker.Count; ++i)
                {
                    Marker marker = m_prMarker[i];
                    // Markers fire in (prev, curr], so a marker that falls exactly on a frame's
                    // time fires once, on the frame that reaches it; when time goes backward none
                    // fire. Marker times are compared in parent time.
                    if (prev < marker.time && marker.time <= curr)
                    {
                        callback.OnLayerMarker(this, marker);
                    }
                }
            }

            // The source sees this frame only while the layer is in range at the current time.
            if (rangeCurr && m_sourceItem != null && (this.globalLayerFlags & LayerFlags.AudioVideoActive) != 0)
            {
                switch (m_sourceItem.itemType)
                {
                    case ItemType.Footage:
                        ((IFootage)m_sourceItem).PlayUpdate(callback, this, enter, leave);
                        break;
                    case ItemType.Comp:
                        ((IComposition)m_sourceItem).PlayUpdate(callback);
                        break;
                }
            }

            if (leave)
            {
                callback.OnLayerLeave(this);
            }
        }

        public virtual void GenerateSprite(MeshGenerator gen)
        {
            // Only video-active layers with a source draw; a layer whose effective alpha is below
            // one 8-bit step emits nothing, and neither do its nested items.
            if (m_sourceItem != null && (this.globalLayerFlags & LayerFlags.VideoActive) != 0)
            {
                if (this.globalColor.a >= 0.003921569f) // 1/255 [0,255] 1/0.003921569=255
                {
                    switch (m_sourceItem.itemType)
                    {
                        case ItemType.Footage:
                            ((IFootage)m_sourceItem).GenerateSprite(gen);
                            break;
                        case ItemType.Comp:
                            ((IComposition)m_sourceItem).GenerateSprite(gen);
                            break;
                    }
                }
            }
        }

        public virtual bool GetBounds(ref UnityEngine.Matrix4x4 matrix, ref UnityEngine.Bounds bbox, bool grow = false)
        {
            // grow is threaded through the source's GetBounds and returned unchanged when the
            // layer adds nothing, so callers can chain calls across layers.
            if (m_sourceItem != null && (this.globalLayerFlags & LayerFlags.VideoActive) != 0)
            {
                switch (m_sourceItem.itemType)
                {
                    case ItemType.Footage:
                        grow = ((IFootage)m_sourceItem).GetBounds(ref matrix, ref bbox, grow);
                        break;
                    case ItemType.Comp:
                        grow = ((IComposition)m_sourceItem).GetBounds(ref matrix, ref bbox, grow);
                        break;
                }
            }
            return grow;
        }
        #endregion
    }
}
