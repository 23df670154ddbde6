/*
 * Plays an AE.IComposition as a sprite: each frame it advances the play time, rebuilds the
 * transform and optional trigger collider, runs the composition's play callbacks and wrap
 * handling, then asks the composition to draw. Generate is the per-frame driver, calling _init,
 * _time_update, _xform_update and _play_update in that order; each update step stamps itself with
 * Time.frameCount so it runs at most once per frame, even when the composition reads innerTime or
 * globalMatrix back through the IHierarchyObj interface. Every notification goes both to matching
 * public methods found by reflection on the receiver's components and to the C# events, in that
 * order.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace DraveBex
{
	public class PlayerBase : SpriteBase, AE.IHierarchyObj, AE.IPlayUpdateCallback
	{
		[SerializeField]
		MonoBehaviour m_receiver;
		[SerializeField]
		bool m_videoActive;
		[SerializeField]
		bool m_audioActive;
		[SerializeField]
		WrapMode m_wrapMode;
		[SerializeField]
		PlayState m_playState;
		[SerializeField]
		float m_speed;
		[SerializeField]
		float m_volume;
		[SerializeField]
		float m_currTime;

		/// <summary>
		/// Set lazily by _init from LoadComposition, or directly through the composition property.
		/// </summary>
		AE.IComposition m_composition;
		AE.ILayer m_colliLayer;
		BoxCollider m_collider;
		/// <summary>
		/// Frame number of the last run of each update step; -1 forces the next call to run.
		/// </summary>
		int m_dirtyTime;
		int m_dirtyXform;
		int m_dirtyPlay;
		/// <summary>
		/// False means a PlayStart notification is still owed and _play_update will raise it.
		/// </summary>
		bool m_eventFired;
		/// <summary>
		/// When true, the next _time_update keeps m_currTime instead of advancing it.
		/// </summary>
		bool m_seeked;
		float m_prevTime;
		float m_startTime;
		float m_endTime;

		/// <summary>
		/// The constructor starts Stopped, while __reset_internal and the editor Reset default to
		/// Playing; serialized values loaded by Unity replace either.
		/// </summary>
		public PlayerBase()
		{
			__reset_internal();
			m_receiver = null;
			m_playState = PlayState.Stopped;
		}

		//! event
		public event EventHandler CompositionChanged;
		public event EventHandler PlayStart;
		public event EventHandler PlayEnd;
		public event EventHandler PlayLooped;
		public event LayerEventHandler LayerEnter;
		public event LayerEventHandler LayerLeave;
		public event LayerMarkerEventHandler LayerMarker;
		public event CompositionMarkerEventHandler CompositionMarker;
		public event AudioOneShotEventHandler AudioOneShot;
		public event EventHandler MouseEnter;
		public event EventHandler MouseOver;
		public event EventHandler MouseExit;
		public event EventHandler MouseDown;
		public event EventHandler MouseDrag;
		public event EventHandler MouseUp;

		//! get contents size
		public override Vector2 contentSize
		{
			get
			{
				var comp = this.composition;
				if (comp != null)
					return new Vector2(comp.width, comp.height);
				else
					return Vector2.zero;
			}
		}

		//! receiver
		public MonoBehaviour receiver
		{
			get { return m_receiver; }
			set { m_receiver = value; }
		}

		//! setter
		public bool videoActive {
			get { return m_videoActive; }
			set { m_videoActive = value; }
		}

		//! setter
		public bool audioActive {  get { return m_audioActive; }
			set { m_audioActive = value; }
		}

		//! setter
		public WrapMode wrapMode {
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}

		//! setter
		public float speed
		{
			get { return m_speed; }
			// Negative speeds become 0, so playback never runs backwards.
			set { m_speed = Mathf.Max(0.0f, value); }
		}

		//! setter
		public float volume {
			get { return m_volume; }
			// Clamped to 0..1: 1.5 becomes 1 and -0.2 becomes 0.
			set { m_volume = Mathf.Max(0.0f, Mathf.Min(value, 1.0f)); }
		}


		//! setter
		public PlayState playState
		{
			get { return m_playState; }
			set
			{
				// Assigning a state goes through Play, Pause or Stop so the matching start and end
				// events fire.
				switch (value) {
				case PlayState.Stopped: Stop();  break;
				case PlayState.Paused:  Pause();  break;
				case PlayState.Playing:  Play();  break;
				}
			}
		}

		//! setter
		public float currentTime
		{
			get { return m_currTime; }
			set { m_currTime = value; }
		}

		//! setter
		public float startTime
		{
			get { return m_startTime; }
			set { m_startTime = value; }
		}

		//! setter
		public float endTime
		{
			get { return m_endTime; }
			set { m_endTime = value; }
		}


		//! setter
		public AE.IComposition composition
		{
			get
			{
				// Reading the property loads the composition on demand.
				_init();
				return m_composition;
			}
			set
			{
				// Switching compositions first drops the collision layer and disables the collider
				// tied to the previous one.
				_term();
				m_composition = value;
				if (m_composition != null) {
					m_composition.parentLayer = this;
					m_startTime = 0;
					// The play range is reset to the whole new composition.
					m_endTime = m_composition.duration;
					m_dirtyTime = -1;
					m_dirtyXform = -1;
					m_dirtyPlay = -1;
					// Keeps the current time but marks it as a seek, so the new composition starts
					// there without advancing in the same frame.
					Seek(m_currTime);
				}

				// Raised even when the new composition is null.
				OnCompositionChanged();
			}
		}

		//! setter
		public AE.ILayer collisionLayer {  get { return m_colliLayer; }
			set
			{
				m_colliLayer = value;
				if (m_colliLayer != null) {
					// An existing BoxCollider is reused; the collider stays disabled until
					// _xform_update finds bounds for the layer.
					m_collider = GetComponent<BoxCollider>();
					if (m_collider == null)
						m_collider = this.gameObject.AddComponent<BoxCollider>();
					m_collider.enabled = false;
					m_collider.isTrigger = true;
				}
			}
		}


		//! play
		public virtual void Play()
		{
			// PlayStart fires only when leaving Stopped; resuming from Paused raises nothing.
			var status = m_playState;
			m_playState = PlayState.Playing;
			if (status == PlayState.Stopped) {
				m_eventFired = true;
				OnPlayStart();
			}
		}

		//! pause
		public virtual void Pause()
		{
			// Pausing a stopped player counts as a start and raises PlayStart.
			var status = m_playState;
			m_playState = PlayState.Paused;
			if (status == PlayState.Stopped) {
				m_eventFired = true;
				OnPlayStart();
			}
		}

		//! stop
		public virtual void Stop()
		{
			// Stopping twice raises PlayEnd only once.
			if (m_playState != PlayState.Stopped) {
				m_playState = PlayState.Stopped;
				m_eventFired = true;
				if (m_collider != null)
					m_collider.enabled = false;
				OnPlayEnd();
			}
		}

		//! seek
		public virtual void Seek(float sec)
		{
			// prevTime lands 1e-6 s before sec, so previous and current time differ by a tiny
			// nonzero span.
			m_seeked = true;
			m_currTime = sec;
			m_prevTime = sec - 1e-6f;
		}

		//! [AE.IHierarchyObj]
		AE.IItem AE.IHierarchyObj.sourceItem {  get { return null; } set { } }

		//! [AE.IHierarchyObj]
		Color AE.IHierarchyObj.globalColor {  get { return base.color; } }

		//! [AE.IHierarchyObj]
		AE.Blending AE.IHierarchyObj.globalBlending {  get { return (base.blendAdd ? AE.Blending.Add : AE.Blending.Normal); } }

		//! [AE.IHierarchyObj]
		AE.LayerFlags AE.IHierarchyObj.globalLayerFlags {  get {
				// Built from the two active flags; with both false the layer flags are empty.
				var flags = (AE.LayerFlags)0;
				if (m_videoActive) flags |= AE.LayerFlags.VideoActive;
				if (m_audioActive) flags |= AE.LayerFlags.AudioActive;
				return flags;
			}
		}

		//! [AE.IHierarchyObj]
		float AE.IHierarchyObj.innerPrevTime {  get { _time_update();  _xform_update();  return m_prevTime; } }

		//! [AE.IHierarchyObj]
		float AE.IHierarchyObj.innerTime {  get { _time_update();  _xform_update();  return m_currTime; } }

		//! [AE.IHierarchyObj]
		Matrix4x4 AE.IHierarchyObj.globalMatrix {  get { _time_update();  _xform_update();  return m_innerMatrix; } }

		//! [AE.IHierarchyObj]
		Vector3 AE.IHierarchyObj.globalCamera {  get { return m_manager.cameraPosition; } }

		//! [AE.IHierarchyObj]
		Vector2 AE.IHierarchyObj.globalVolume {  get { return new Vector2(m_volume, m_volume); } }


		//! on event
		protected virtual void OnCompositionChanged()
		{
			// The reflection receiver is notified before C# event subscribers.
			_invoke_receiver("OnAECompositionChanged", this);
			if (CompositionChanged != null)
				CompositionChanged(this);
		}
		protected virtual void OnPlayStart()
		{
			_invoke_receiver("OnAEPlayStart", this);
			if (PlayStart != null)
				PlayStart(this);
		}
		protected virtual void OnPlayEnd()
		{
			_invoke_receiver("OnAEPlayEnd", this);
			if (PlayEnd != null)
				PlayEnd(this);
		}
		protected virtual void OnPlayLooped()
		{
			_invoke_receiver("OnAEPlayLooped", this);
			if (PlayLooped != null)
				PlayLooped(this);
		}

		//! [AE.IHierarchyObj]
		public virtual void OnLayerEnter(AE.ILayer sender)
		{
			_invoke_receiver("OnAELayerEnter", this, sender);
			if (LayerEnter != null)
				LayerEnter(this, sender);
		}

		//! [AE.IHierarchyObj]
		public virtual void OnLayerLeave(AE.ILayer sender)
		{
			_invoke_receiver("OnAELayerLeave", this, sender);
			if (LayerLeave != null)
				LayerLeave(this, sender);
		}

		//! [AE.IHierarchyObj]
		public virtual void OnLayerMarker(AE.ILayer sender, AE.Marker marker)
		{
			_invoke_receiver("OnAELayerMarker", this, sender, marker);
			if (LayerMarker != null)
				LayerMarker(this, sender, marker);
		}

		//! [AE.IHierarchyObj]
		public virtual void OnCompositionMarker(AE.IComposition sender, AE.Marker marker)
		{
			_invoke_receiver("OnAECompositionMarker", this, sender, marker);
			if (CompositionMarker != null)
				CompositionMarker(this, sender, marker);
		}

		//! [AE.IHierarchyObj]
		public virtual void OnAudioOneShot(AE.ILayer sender, AudioClip clip)
		{
			// Handled becomes true if any receiver method returns true or any subscriber sets the
			// ref flag.
			bool handled = _invoke_receiver_b("OnAEAudioOneShot", this, sender, clip);
			if (AudioOneShot != null)
				AudioOneShot(this, sender, clip, ref handled);
			// Unhandled clips are played by the manager at the sending layer's volume, so
			// m_manager must be set.
			if (!handled) {
				// play audio clip if not yet
				m_manager.PlayAudioOneShot(clip, sender.globalVolume);
			}
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseEnter()
		{
			// Unity sends the mouse messages only while a collider on this object is enabled,
			// which _xform_update controls.
			_invoke_receiver("OnAEMouseEnter", this);
			if (MouseEnter != null)
				MouseEnter(this);
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseOver()
		{
			_invoke_receiver("OnAEMouseOver", this);
			if (MouseOver != null)
				MouseOver(this);
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseExit()
		{
			_invoke_receiver("OnAEMouseExit", this);
			if (MouseExit != null)
				MouseExit(this);
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseDown()
		{
			_invoke_receiver("OnAEMouseDown", this);
			if (MouseDown != null)
				MouseDown(this);
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseDrag()
		{
			_invoke_receiver("OnAEMouseDrag", this);
			if (MouseDrag != null)
				MouseDrag(this);
		}

		//! [AE.IHierarchyObj]
		protected virtual void OnMouseUpAsButton()
		{
			// Unity's up-as-button message, raised only when the release is over the same collider
			// as the press, is what reports MouseUp.
			_invoke_receiver("OnAEMouseUp", this);
			if (MouseUp != null)
				MouseUp(this);
		}


		//! term
		void _term()
		{
			// The collider is disabled but left on the GameObject.
			m_colliLayer = null;
			if (m_collider != null)
				m_collider.enabled = false;
			m_collider = null;
			m_composition = null;
		}

		//! init
		void _init()
		{
			// Does nothing once a composition exists; a loaded one is assigned through the
			// property so its setup runs.
			if (m_composition == null) {
				var comp = LoadComposition();
				if (comp != null)
					composition = comp;
			}
		}

		//! invoke receiver
		void _invoke_receiver(string methodName, params object[] args)
		{
			if (m_receiver)
			{
				// Every MonoBehaviour on the receiver's GameObject is tried, not only the receiver
				// itself.
				var comps = m_receiver.GetComponents<MonoBehaviour>();
				for (int j = 0, n = comps.Length; j < n; ++j)
				{
					var comp = comps[j];
					// Type.GetMethod(string) finds public methods only, so private handlers are
					// never called.
					var method = comp.GetType().GetMethod(methodName);
					if (method != null) {
						method.Invoke(comp, args);
					}
				}
			}
		}
		bool _invoke_receiver_b(string methodName, params object[] args)
		{
			if (m_receiver)
			{
				// Same lookup as _invoke_receiver, but stops at the first method that returns
				// true.
				var comps = m_receiver.GetComponents<MonoBehaviour>();
				for (int j = 0, n = comps.Length; j < n; ++j)
				{
					var comp = comps[j];
					var method = comp.GetType().GetMethod(methodName);
					if (method != null) {
						// The found method's return value is cast to bool.
						var handled = (bool)method.Invoke(comp, args);
						if (handled)
							return true;
					}
				}
			}

			return false;
		}

		void _time_update()
		{
			// Repeat calls in one frame, including from IHierarchyObj getters, return without
			// advancing time again.
			if (m_dirtyTime == Time.frameCount)
				return;
			m_dirtyTime = Time.frameCount;

			if (m_composition != null && m_playState != PlayState.Stopped) 
			{
				// @note
				// ignore seek in first frame
				//  because Seek(sec) must be called before Start() in Unity3D application

				if (m_seeked) {
					// just after: Seek(sec)
					m_seeked = false;
				} else {
					// progressing...
					m_prevTime = m_currTime;
					// Paused still sets prevTime equal to currTime but does not move forward; at
					// speed 2 and deltaTime 0.016, Playing adds 0.032 s.
					if (m_playState == PlayState.Playing) {
						m_currTime += m_speed * Time.deltaTime;
					}
				}

				// clamp last time
				if (m_currTime >= m_endTime) {
					// Time is held just inside the range: with endTime 5 and currTime 5.01, it
					// becomes 4.999999.
					m_currTime = (m_endTime - 1e-6f);
				}
			}
		}

		void _xform_update()
		{
			if (m_dirtyXform == Time.frameCount)
				return;
			// The stamp is written before Update runs, so a composition reading globalMatrix
			// during Update gets the matrix already built instead of recursing.
			m_dirtyXform = Time.frameCount;

			if (m_composition != null && m_playState != PlayState.Stopped)
			{
				// update matrices
				this.UpdateInnerMatrix();
				// The inner matrix is rebuilt before the composition updates, as the composition
				// reads it through globalMatrix.
				m_composition.Update();

				// update collider
				if (m_collider != null)
				{
					// A collider without a collision layer stays disabled.
					if (m_colliLayer != null)
					{
						// layer space -> relative space
						var matrix = transform.worldToLocalMatrix * m_manager.transform.localToWorldMatrix;

						// retrieve bounds
						var bounds = new Bounds(Vector3.zero, Vector3.zero);
						// The matrix maps manager-local coordinates into this object's local
						// space, so the bounds fit the BoxCollider's local center and size.
						bool result = m_colliLayer.GetBounds(ref matrix, ref bounds, false);
						if (result) {
							m_collider.enabled = true;
							m_collider.isTrigger = true;
							m_collider.center = bounds.center;
							m_collider.size = bounds.size;
						} else {
							// No bounds for the layer this frame hides the trigger.
							m_collider.enabled = false;
						}
					}
					else
					{
						m_collider.enabled = false;
					}
				}
			}

		}

		void _play_update()
		{
			// Runs at most once per frame, like the time and transform steps.
			if (m_dirtyPlay == Time.frameCount)
				return;
			m_dirtyPlay = Time.frameCount;

			// start event
			if (!m_eventFired) {
				// Raises a start owed since Awake, such as a player deserialized as Playing, once,
				// and only if it is not stopped.
				m_eventFired = true;
				switch (m_playState) {
				case PlayState.Paused:
				case PlayState.Playing:
					OnPlayStart();
					break;
				}
			}

			// @note
			// update Play() after composition will be visible correctly in OnPlayStart
			if (m_composition != null && m_playState != PlayState.Stopped)
			{
				// Runs after the start event so handlers of OnPlayStart see the composition before
				// it plays.
				m_composition.PlayUpdate(this);

				// check playing
				if (m_currTime >= m_endTime - 2e-6f) {
					// The 2e-6 margin catches the clamped end time: with endTime 5, 4.999999 is at
					// least 4.999998, so reaching the end triggers the wrap.
					switch (m_wrapMode) {
					// Any wrap mode other than ClampForever and Loop behaves like Once.
					default:
					case WrapMode.Once:
						m_currTime = m_endTime;
						Stop();
						break;
					// Pausing from Playing raises no event, so the last frame stays shown.
					case WrapMode.ClampForever:
						Pause();
						break;
					// Seek marks the jump so the first looped frame shows startTime without
					// advancing.
					case WrapMode.Loop:
						Seek(m_startTime);
						OnPlayLooped();
						break;
					}
				}
			}

		}

		//! load composition
		protected virtual AE.IComposition LoadComposition()
		{
			// Subclasses override this to supply a composition lazily; the base provides none.
			return null;
		}

		//! update transform
		public virtual void PlayUpdate()
		{
			// force rebuild matrix
			m_dirtyXform = -1;

			// init
			_init();

			// update time & matrix
			_time_update();
			// With m_dirtyXform reset to -1 above, this rebuilds matrices and collider even if
			// Generate already ran this frame, while time still advances at most once per frame.
			_xform_update();
		}

		//! generate
		public override void Generate(AE.MeshGenerator gen)
		{
			// A stopped player, or one with video off, neither draws nor advances time through
			// this path.
			if (m_videoActive && m_playState != PlayState.Stopped)
			{
				// init
				_init();

				// just update
				if (m_composition != null) {
					// Time is updated before the transform so the composition updates at the new
					// time.
					_time_update();
					_xform_update();
					// Clears this frame's seek before play events run, so a seek made by a loop
					// carries to the next frame.
					m_seeked = false;
					// Wrap handling here may call Stop, Pause or Seek after this frame's time was
					// used.
					_play_update();
				}

				// generate layer
				if (m_composition != null)
				{
					// generate
					m_composition.GenerateSprite(gen);
				}
			}
		}

		//! reset
		void __reset_internal()
		{
			m_videoActive = true;
			m_audioActive = true;
			m_wrapMode = WrapMode.Once;
			// m_seeked true below means the first frame shows m_currTime without advancing.
			m_playState = PlayState.Playing;
			m_speed = 1.0f;
			m_volume = 1.0f;
			m_currTime = 0;
			m_composition = null;
			m_colliLayer = null;
			m_collider = null;
			m_dirtyTime = -1;
			m_dirtyXform = -1;
			m_dirtyPlay = -1;
			m_eventFired = false;
			m_seeked = true;
			m_prevTime = 0;
			m_startTime = 0;
			m_endTime = 0;
		}
		public override void Reset()
		{
			// The collider is disabled before the fields that reference it are cleared.
			_term();
			__reset_internal();
			base.Reset();
		}

		//! on dtor
		protected override void OnDestroy()
		{
			// Stopping first raises PlayEnd while the composition is still attached.
			Stop();
			_term();
			base.OnDestroy();
		}

		//! on awake
		protected override void Awake()
		{
			// call super method
			base.Awake();

			// init
			m_eventFired = false;
			// m_eventFired is false, so the first _play_update raises PlayStart for a player that
			// starts Playing or Paused.
			_init();
		}
	}
}
