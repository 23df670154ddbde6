/*
 * Converts Unity colors to and from packed 32-bit values and turns AE item, layer and composition
 * bounds into screen rectangles. Bounds are taken in the item's local space, their corners are
 * moved by a matrix and projected with the camera's WorldToScreenPoint, and the rectangle is the
 * axis-aligned box around the projected points with depth dropped. AEItemToRect and AELayerToRect
 * use the four-corner projection, while BoundsToRect uses all eight corners. Overloads without a
 * camera take one from Misc.GetMyCamera for the item's GameObject.
 */
using UnityEngine;
using AEU = DraveBex;

namespace DraveBex {

	public static class Conversion {
		
		/// <summary>
		/// Each channel is scaled by 255 and truncated, so 0.5 becomes 127 and 1 becomes 255; red
		/// goes in the top byte, alpha in the lowest.
		/// </summary>
		public static uint ColorToUintRGBA(Color color) {
			return  ((uint)(255f * color.r) << 24) |
				((uint)(255f * color.g) << 16) |
				((uint)(255f * color.b) << 8) |
				(uint)(255f * color.a);
		}

		/// <summary>
		/// Same scaling, with alpha in the top byte and blue in the lowest.
		/// </summary>
		public static uint ColorToUintARGB(Color color) {
			return  ((uint)(255f * color.a) << 24) |
				((uint)(255f * color.r) << 16) |
				((uint)(255f * color.g) << 8) |
				(uint)(255f * color.b);
		}

		public static Color UIntRGBAToColor(uint color) {
			// The local names run one channel ahead of the layout: the top byte lands in Color's
			// red and the lowest in alpha, so this reverses ColorToUintRGBA; 127 comes back as
			// about 0.498.
			byte a = (byte)(color >> 24);
			byte r = (byte)(color >> 16);
			byte g = (byte)(color >> 8);
			byte b = (byte)(color >> 0);
			
			return new Color(a / 255f, r / 255f, g / 255f, b / 255f);
		}

		public static Color UIntARGBToColor(uint color) {
			// Here the top byte really is alpha and is passed last to Color, reversing
			// ColorToUintARGB.
			byte a = (byte)(color >> 24);
			byte r = (byte)(color >> 16);
			byte g = (byte)(color >> 8);
			byte b = (byte)(color >> 0);
			
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}


		public static Bounds GetAEItemBounds(AEU.SpriteBase aeItem) {
			return Impl.AEItemToBounds(aeItem);
		}
		
		public static Bounds GetLayerBounds(AEU.SpriteBase aeItem, AE.ILayer aeLayer) {
			// The item's worldToLocal times the manager's localToWorld maps manager-local points
			// into the item's local space.
			var aeItemLocalToAEManagerWorldMat			= aeItem.transform.worldToLocalMatrix *
				aeItem.manager.transform.localToWorldMatrix;
			// Only Comp and Footage source items are measured; any other type returns this
			// zero-size bounds at the origin. GetBounds' result is not acted on, so bound is
			// returned as it was left.
			Bounds bound = new Bounds(Vector3.zero, Vector3.zero);
			//正しいboundsを取得できない場合がある。
			if (aeLayer.sourceItem.itemType == AE.ItemType.Comp || aeLayer.sourceItem.itemType == AE.ItemType.Footage) {
				if(!aeLayer.GetBounds(ref aeItemLocalToAEManagerWorldMat, ref bound, false)){
					
				}
			}
			else{

			}
            
			return bound;
		}

		public static Bounds GetCompBounds(AEU.PlayerBase aePlayer, AE.IComposition aeComp) {
			// Same matrix as GetLayerBounds, with no item-type check.
			var aeItemLocalToAEManagerWorldMat			= aePlayer.transform.worldToLocalMatrix *
				aePlayer.manager.transform.localToWorldMatrix;
			Bounds bound = new Bounds(Vector3.zero, Vector3.zero);
			//正しいboundsを取得できない場合がある。
			if(!aeComp.GetBounds(ref aeItemLocalToAEManagerWorldMat, ref bound, false)){
				
			}
			
			return bound;
		}

		public static Rect BoundsToRect(Camera projectionCam, Bounds bounds, Matrix4x4 matrix) {
			return Impl.BoundsToRectCorrect(projectionCam, bounds, matrix);
		}
		
		public static Rect AEItemToRect(Camera projectionCamera, AEU.SpriteBase aeItem) {
			
			Bounds bounds			= GetAEItemBounds(aeItem);

			// The lazy projection uses only the four corners on the bounds' min-z face.
			Rect rect				= Impl.BoundsToRectLazy(projectionCamera, bounds, aeItem.transform.localToWorldMatrix);
			
			return rect;
		}
		
		public static Rect AEItemToRect(AEU.SpriteBase aeItem) {
			
			Camera camera			= Misc.GetMyCamera(aeItem.gameObject);
			
			return AEItemToRect(camera, aeItem);
		}
		
		public static Rect AELayerToRect(Camera projectionCamera, AEU.SpriteBase aeItem, AE.ILayer aeLayer) {
			
			Bounds bounds			= GetLayerBounds(aeItem, aeLayer);
			
			Rect rect				= Impl.BoundsToRectLazy(projectionCamera, bounds, aeItem.transform.localToWorldMatrix);
			
			return rect;
		}
		
		public static Rect AELayerToRect(AEU.SpriteBase aeItem, AE.ILayer aeLayer) {
			
			Camera camera			= Misc.GetMyCamera(aeItem.gameObject);
			
			return AELayerToRect(camera, aeItem, aeLayer);
		}

        /// <summary>
        /// Position is the translation column; the images of right, down and forward minus that
        /// position are the scaled axes, and their lengths become the scale. Rotation looks along
        /// the forward image with the down image as up, so the identity matrix gives scale (1,1,1)
        /// and a 180-degree turn about Z. Shear and mirroring are lost, as lengths are always
        /// positive.
        /// </summary>
        public static SimpleTransform AEMatrixToSimpleTransform(Matrix4x4 matrix)
        {
            var simpleTransform = new SimpleTransform();
			Vector3 newPosition = matrix.GetColumn(3);
            Vector3 scaleX = matrix.MultiplyPoint3x4(Vector3.right) - newPosition;
			Vector3 scaleY = matrix.MultiplyPoint3x4(Vector3.down) - newPosition;
			Vector3 scaleZ = matrix.MultiplyPoint3x4(Vector3.forward) - newPosition;
			simpleTransform.position = newPosition;
			simpleTransform.rotation.SetLookRotation(scaleZ.normalized, scaleY.normalized);
            simpleTransform.scale = new Vector3(scaleX.magnitude, scaleY.magnitude, scaleZ.magnitude);
            return simpleTransform;
        }
		
		public struct SimpleTransform {
			public Vector3 position;
			public Quaternion rotation;
			public Vector3 scale;
		}
		
		private static class Impl {

			public static Bounds AEItemToBounds(AEU.SpriteBase aeItem) {
				// The rectangle runs from the negated anchor point to contentSize minus the
				// anchor, so the anchor sits at the local origin; both points pass through
				// Invert.Vec3.Y. Example: width 100 with anchor x 30 gives x from -30 to 70.
				Vector3 AnchorPointToPixel					= DraveBex.Math.Invert.Vec3.Y(-aeItem.anchorPoint);
				Vector3 contentSizeToPixel 					= DraveBex.Math.Invert.Vec3.Y(new Vector3(aeItem.contentSize.x, aeItem.contentSize.y, 0) - aeItem.anchorPoint);

				Vector3 pointLeftTop						= AnchorPointToPixel;
				Vector3 pointRightBottom					= contentSizeToPixel;
				Vector3 pointLeftBottom						= new Vector3(AnchorPointToPixel.x, contentSizeToPixel.y, AnchorPointToPixel.z);
				Vector3 pointRightTop						= new Vector3(contentSizeToPixel.x, AnchorPointToPixel.y, AnchorPointToPixel.z);
				
				// Starting a zero-size bounds at one corner and encapsulating the other three
				// yields exactly their box.
				Bounds itemBounds							= new Bounds(pointLeftTop, Vector3.zero);
				itemBounds.Encapsulate(pointRightBottom);
				itemBounds.Encapsulate(pointLeftBottom);
				itemBounds.Encapsulate(pointRightTop);
				
				return itemBounds;
			}

			/// <summary>
			/// All eight corners are transformed and projected, so depth and rotation out of the
			/// screen plane are covered; the local names do not match the corners they hold.
			/// </summary>
			public static Rect BoundsToRectCorrect(Camera projectionCam, Bounds bounds, Matrix4x4 matrix) {

				Vector3 localPos_TopLeftUp					= bounds.min;
				Vector3 localPos_BottomRightUp				= bounds.max;

				Vector3 worldPos_TopLeftUp					= matrix.MultiplyPoint3x4(localPos_TopLeftUp);
				Vector3 worldPos_TopRightUp					= matrix.MultiplyPoint3x4(localPos_BottomRightUp);
				Vector3 worldPos_BottomLeftUp				= matrix.MultiplyPoint3x4(new Vector3(localPos_BottomRightUp.x	, localPos_TopLeftUp.y			, localPos_TopLeftUp.z));
				Vector3 worldPos_TopLeftDown				= matrix.MultiplyPoint3x4(new Vector3(localPos_TopLeftUp.x		, localPos_BottomRightUp.y		, localPos_TopLeftUp.z));
				Vector3 worldPos_BottomRightUp				= matrix.MultiplyPoint3x4(new Vector3(localPos_TopLeftUp.x		, localPos_TopLeftUp.y			, localPos_BottomRightUp.z));
				Vector3 worldPos_BottomLeftDwon				= matrix.MultiplyPoint3x4(new Vector3(localPos_BottomRightUp.x	, localPos_BottomRightUp.y		, localPos_TopLeftUp.z));
				Vector3 worldPos_TopLeftDwon				= matrix.MultiplyPoint3x4(new Vector3(localPos_TopLeftUp.x		, localPos_BottomRightUp.y		, localPos_BottomRightUp.z));
				Vector3 worldPos_TopRightDwon				= matrix.MultiplyPoint3x4(new Vector3(localPos_BottomRightUp.x	, localPos_TopLeftUp.y			, localPos_BottomRightUp.z));

				Vector3 screenPos_LeftTopUp					= projectionCam.WorldToScreenPoint(worldPos_TopLeftUp);
				Bounds screenBounds							= new Bounds(screenPos_LeftTopUp, Vector3.zero);
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_TopRightUp));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_BottomLeftUp));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_TopLeftDown));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_BottomRightUp));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_BottomLeftDwon));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_TopLeftDwon));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_TopRightDwon));
				
				Vector3 rectPos_min							= screenBounds.min;
				// Size is max minus min of the screen bounds, in the pixel coordinates
				// WorldToScreenPoint returns, with origin at the screen's bottom-left.
				Vector3 rectPos_size						= screenBounds.max - rectPos_min;
				Rect rect									= new Rect(rectPos_min.x, rectPos_min.y, rectPos_size.x, rectPos_size.y);
				
				return rect;
			}

			/// <summary>
			/// Projects only the four corners at bounds.min.z, half the work of
			/// BoundsToRectCorrect, so any depth in the bounds is ignored.
			/// </summary>
			public static Rect BoundsToRectLazy(Camera projectionCam, Bounds bounds, Matrix4x4 matrix) {

				Vector3 localPos_TopLeftUp = bounds.min;
				Vector3 localPos_BottomRightUp = bounds.max;

				Vector3 worldPos_TopLeftUp					= matrix.MultiplyPoint3x4(new Vector3(localPos_TopLeftUp.x		, localPos_TopLeftUp.y			, localPos_TopLeftUp.z));
				Vector3 worldPos_TopRightUp					= matrix.MultiplyPoint3x4(new Vector3(localPos_TopLeftUp.x		, localPos_BottomRightUp.y		, localPos_TopLeftUp.z));
				Vector3 worldPos_BottomLeftUp				= matrix.MultiplyPoint3x4(new Vector3(localPos_BottomRightUp.x	, localPos_TopLeftUp.y			, localPos_TopLeftUp.z));
				Vector3 worldPos_BottomRightUp				= matrix.MultiplyPoint3x4(new Vector3(localPos_BottomRightUp.x	, localPos_BottomRightUp.y		, localPos_TopLeftUp.z));
				
				Vector3 screenPos_LeftTopUp					= projectionCam.WorldToScreenPoint(worldPos_TopLeftUp);
				Bounds screenBounds							= new Bounds(screenPos_LeftTopUp, Vector3.zero);
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_TopRightUp));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_BottomLeftUp));
				screenBounds.Encapsulate(projectionCam.WorldToScreenPoint(worldPos_BottomRightUp));
				
				Vector3 rectPos_min							= screenBounds.min;
				Vector3 rectPos_size						= screenBounds.max - rectPos_min;
				Rect rect									= new Rect(rectPos_min.x, rectPos_min.y, rectPos_size.x, rectPos_size.y);
				
				return rect;
			}

		}

	}

}
