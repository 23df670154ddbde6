/*
 * Shows a new-arrivals badge next to the bottom-bar button of type TargetButtonType while the
 * badge is enabled and a message has come in through Notify. Each change to IsEnable or the
 * message runs updateDisp, which either creates the badge at the button's NEW_ARRIVAL__POS layer
 * or disposes it. The badge follows that layer by snapping again whenever the button's player
 * reports a transform change.
 */
using UnityEngine;
using MJM.SystemUI.MailNotification;

using DraveBex;

using AEItem = AE.ILayer;
using Priorities = System.UInt32;

namespace MJM.SystemUI.Notification {
	internal class Badge<TargetButtonType> : IUpdateObserver, System.IDisposable where TargetButtonType : BottomBarButtonBase<TargetButtonType> {
		string message = null;

		AEWidget.NewArrivals badge = null;

		int priority;

		bool isEnable = false;

		public Badge(int priority) {
			this.priority = priority;
		}

		public bool IsEnable {
			get { return isEnable; }
			set {
				isEnable = value;
				updateDisp();
			}
		}

		bool IsVisible {
			get { return badge != null; }
		}

		bool needDisp {
			get { return IsEnable && message != null; }
		}

		public void Dispose() {
			if(badge != null) {
				badge.Dispose();
				badge = null;
			}
		}

		public void Notify(string message) {
			this.message = message;
			updateDisp();
		}

		/// <summary>
		/// Snaps an existing badge again and adds another transform-change handler on each call.
		/// </summary>
		public void AdjustPosition() {
			if(badge != null) {
				TargetButtonType targetButton = global::Global.BottomBar.ButtonManager.Find<TargetButtonType>();
				if(targetButton != null && targetButton.Composition != null) {
					AEItem newArrivalPos = DraveBex.AEFunctions.FindLayerByPath(targetButton.Composition, "NEW_ARRIVAL__POS");
					if(newArrivalPos != null) {
						badge.Pivot = DraveBex.LayoutPivot.MiddleRight;
						DraveBex.AEFunctions.SnapToAELayer(targetButton.AEPlayer, newArrivalPos, badge.transform);
						targetButton.AEPlayer.OnTransformChanged += delegate (Transform target) {
							if(badge != null) {
								DraveBex.AEFunctions.SnapToAELayer(targetButton.AEPlayer, newArrivalPos, badge.transform);
							}
						};
					}
				}
			}
		}
		/// <summary>
		/// If the button, its composition or the layer is missing, no badge is made, and the next
		/// Notify or IsEnable set tries again. An existing badge is kept as it is, so the message
		/// only counts when the badge is created.
		/// </summary>
		void updateDisp() {
			if(needDisp == true) {
				if(badge == null) {
					TargetButtonType targetButton = global::Global.BottomBar.ButtonManager.Find<TargetButtonType>();
					if(targetButton != null && targetButton.Composition != null) {
						AEItem newArrivalPos = DraveBex.AEFunctions.FindLayerByPath(targetButton.Composition, "NEW_ARRIVAL__POS");
						if(newArrivalPos != null) {
							badge = new AEWidget.NewArrivals(message, priority, AEFunctions.GetAEManager(AEScreens.Bar));
							badge.Pivot = DraveBex.LayoutPivot.MiddleRight;

							DraveBex.AEFunctions.SnapToAELayer(targetButton.AEPlayer, newArrivalPos, badge.transform);
							// The handler stays attached after the badge is disposed, hence the
							// null check inside it.
							targetButton.AEPlayer.OnTransformChanged += delegate (Transform target) {
								if(badge != null) {
									DraveBex.AEFunctions.SnapToAELayer(targetButton.AEPlayer, newArrivalPos, badge.transform);
								}
							};
						}
					}
				}
			} else {
				if(badge != null) {
					badge.Dispose();
					badge = null;
				}
			}
		}
	}
}
