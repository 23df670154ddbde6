/*
 * Shows the auto-spin control as one of two interchangeable displays: a touchable toggle button
 * while auto is on or off, or a looping player that cannot be touched while touch is disabled or
 * hidden. setupButton picks the display from a State. Each setup routine moves the new display
 * onto the old one's position and parent and then disposes the old one. The toggle's own event
 * listeners write m_state directly, and the stored callback runs only on the toggle's OnChangeOn
 * event.
 */
using System;

using UnityEngine;
using AEU = DraveBex;

namespace CasinoDisp.Slot
{
    public class AutoSpinButton : IDisposable
    {
        /// <summary>
        /// On and Off use the touchable toggle; Disable shows the untouchable player, and Invisible
        /// creates or keeps that player hidden.
        /// </summary>
        public enum State
        {
            On = 0,
            Off,
            Disable,
            Invisible,
        }

        /// <summary>
        /// The toggle is drawn with this priority, and the untouchable player with two less, -43.
        /// </summary>
        private const int AutoButtonPriority = -41;

        private AEWidget.ToggleButton m_touchable_button;
        private DraveBex.AEPlayer m_untouchable_button;
        private Action m_on_action;
        /// <summary>
        /// Set at the end of setupButton, and set directly by the toggle listeners when the user
        /// flips it.
        /// </summary>
        private State m_state = State.Off;

        public bool IsAuto { get { return m_state == State.On; } }

        public GameObject gameObject
        {
            // Returns whichever display exists, checking the touchable toggle first.
            get
            {
                if(m_touchable_button != null)
                {
                    return m_touchable_button.gameObject;
                }
                else
                {
                    return m_untouchable_button.gameObject;
                }
            }
        }

        public AEU.SpriteBase aeItem
        {
            // For the toggle this is its own item; the untouchable player is returned as the item
            // itself.
            get
            {
                if(m_touchable_button != null)
                {
                    return m_touchable_button.aeItem;
                }
                else
                {
                    return m_untouchable_button;
                }
            }
        }

        /// <summary>
        /// The display for the initial state is built immediately.
        /// </summary>
        public AutoSpinButton(int priority, AEAuthScreenManager screen, State state = State.Off, Action on_action = null)
        {
            setupButton(state, on_action);
        }

        public void Dispose()
        {
            disposeTouchableButton();
            disposeUntouchableButton();
        }

        public void EnableTouch(Action on_action)
        {
            // Disable and Invisible both come back as Off; only a current On is kept, so the
            // toggle is rebuilt in the same on or off position.
            State temp_state = (m_state == State.On)? State.On : State.Off;

            setupButton(temp_state, on_action);
        }

        public void DisableTouch(bool in_is_visible)
        {
            // setupButton is called without an action here, so m_on_action becomes null and
            // EnableTouch must pass the callback again.
            if(in_is_visible)
            {
                setupButton(State.Disable);
            }
            else
            {
                setupButton(State.Invisible);
            }
        }

        private void setupButton(State state, Action on_action = null)
        {
            m_on_action = on_action;

            switch(state)
            {
                case State.Disable:
                    setupUntouchableButton();
                    break;

                case State.Invisible:
                    setupUntouchableButton(false);
                    break;

                case State.On:
                    setupTouchableButton(true);
                    break;

                case State.Off:
                    setupTouchableButton(false);
                    break;
            }

            // The state is stored only after setup, because setupTouchableButton compares the
            // requested on-ness with the previous m_state to decide whether the existing toggle
            // can stay.
            m_state = state;
        }

        private void setupTouchableButton(bool in_is_on)
        {
            if(m_touchable_button != null)
            {
                // Example: the toggle exists and m_state is On. A request for Off differs, so the
                // toggle is disposed and rebuilt in the Off position. A request for On returns
                // early and keeps it.
                if(in_is_on != (m_state == State.On))
                {
                    disposeTouchableButton();
                }
                else
                {
                    return;
                }
            }

            AEWidget.ToggleButton.State toggle_button_state = AEWidget.ToggleButton.State.Off;

            if(in_is_on)
            {
                toggle_button_state = AEWidget.ToggleButton.State.On;
            }

            m_touchable_button = new AEWidget.ToggleButton(DraveBex.FileSets.CASINO.CASINO_CMN.FileSet, "BTN_AUTO", AutoButtonPriority, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User), toggle_button_state);

            m_touchable_button.OnChangeOn.AddEventListener((sender) =>
            {
                m_state = State.On;

                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
            });

            m_touchable_button.OnChangeOff.AddEventListener((sender) =>
            {
                m_state = State.Off;

                SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
            });

            // After the turn-off animation ends, the toggle is swapped for a hidden untouchable
            // player while m_state stays Off, so a later EnableTouch builds the toggle again.
            m_touchable_button.OnChangeOffAnimEnded.AddEventListener((sender) =>
            {
                setupUntouchableButton(false);
            });

            // This listener is registered after the state listener and reads m_on_action when the
            // event fires, so a later setupButton call changes which action runs.
            m_touchable_button.OnChangeOn.AddEventListener((sender) =>
            {
                if(m_on_action != null)
                {
                    m_on_action();
                }
            });
            
            // When coming from Disable or Invisible, the new toggle takes the old player's
            // position and parent before that player is disposed.
            if(m_untouchable_button != null)
            {
                ObjDisp.ObjDispUtil.attachToParent_Origin(m_touchable_button.gameObject, m_untouchable_button.gameObject);

                m_touchable_button.transform.parent = m_untouchable_button.transform.parent;

                disposeUntouchableButton();
            }
        }

        private void disposeTouchableButton()
        {
            if(m_touchable_button != null)
            {
                m_touchable_button.Dispose();
                m_touchable_button = null;
            }
        }

        private void setupUntouchableButton(bool in_is_visible = true)
        {
            if(m_untouchable_button != null)
            {
                // A player that already exists only has its visibility changed and keeps playing
                // its loop.
                m_untouchable_button.videoActive = in_is_visible;

                return;
            }

            m_untouchable_button = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_CMN.CompList.BTN_AUTO_OFF,
                                                                       DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));
            m_untouchable_button.priority = AutoButtonPriority - 2;
            m_untouchable_button.wrapMode = AEU.WrapMode.Loop;
            m_untouchable_button.Play();
            m_untouchable_button.videoActive = in_is_visible;

            // This mirrors the toggle setup: the player takes the toggle's place and the toggle is
            // disposed.
            if(m_touchable_button != null)
            {
                ObjDisp.ObjDispUtil.attachToParent_Origin(m_untouchable_button.gameObject, m_touchable_button.gameObject);

                m_untouchable_button.transform.parent = m_touchable_button.transform.parent;

                disposeTouchableButton();
            }
        }

        private void disposeUntouchableButton()
        {
            if(m_untouchable_button != null)
            {
                m_untouchable_button.Dispose();
                m_untouchable_button = null;
            }
        }
    }
}
