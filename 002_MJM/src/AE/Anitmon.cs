/*
 * Declares the shared enumerations for compositions, items and layers: [Flags] bit sets that are
 * combined with bitwise OR and tested with masks, and byte-backed kinds for items, layers, lights,
 * cameras, quality, track mattes, justification, blending and property channel IDs. The enums
 * without [Flags] number most members consecutively from their first value, so inserting or
 * reordering a member shifts every later value.
 */
using System;
using UnityEngine;

namespace AE
{
	/// <summary>
	/// Composition flags
	/// </summary>
	[Flags]
	public enum CompFlags : uint
	{
		ShowAllShy     = 0x00000001u, // "Show all shy layers" checked
		/// <summary>
		/// Reserved1 and Reserved2 hold two bits, so EnableMotionBlur starts at 0x8; reusing those
		/// bits would change how stored masks read.
		/// </summary>
		Reserved1      = 0x00000002u,
		Reserved2      = 0x00000004u,
		EnableMotionBlur = 0x00000008u,
		EnableTimeFilter = 0x00000010u,
		GridToFrames     = 0x00000020u,
		GridToFields     = 0x00000040u,
		UseLocalDSF      = 0x00000080u,
		Draft3D          = 0x00000100u,
	}

	/// <summary>
	/// Item flags
	/// </summary>
	[Flags]
	public enum ItemFlags : uint
	{
		Missing          = 0x00000001u,
		HasProxy         = 0x00000002u,
		UsingProxy       = 0x00000004u,
		MissingProxy     = 0x00000008u,
		HasVideo         = 0x00000010u,
		HasAudio         = 0x00000020u,
		Still            = 0x00000040u,
		HasActiveAudio   = 0x00000080u,

		/// <summary>
		/// HasAudioVideo is 0x30, a two-bit mask: (flags &amp; HasAudioVideo) != 0 holds if either
		/// bit is set, while comparing the result to HasAudioVideo needs both bits.
		/// </summary>
		HasAudioVideo    = HasVideo | HasAudio,
	}

	/// <summary>
	/// Item type enumeration
	/// </summary>
	public enum ItemType : byte
	{
		Folder = 0,
		Comp,
		Footage,
	}

	/// <summary>
	/// Layer flags
	/// </summary>
	[Flags]
	public enum LayerFlags : uint
	{
		/// <summary>
		/// Each member takes its own bit, from 0x1 up to 0x200000, so the 22 flags fit in the low
		/// bits of the uint.
		/// </summary>
		VideoActive                 = 0x00000001u,
		AudioActive                 = 0x00000002u,
		EffectsActive               = 0x00000004u,
		MotionBlur                  = 0x00000008u,
		FrameBlending               = 0x00000010u,
		Locked                      = 0x00000020u,
		Shy                         = 0x00000040u,
		Collapse                    = 0x00000080u,
		AutoOrientRotation          = 0x00000100u,
		AdjustmentLayer             = 0x00000200u,
		TimeRemapping               = 0x00000400u,
		LayerIs3D                   = 0x00000800u,
		LookAtCamera                = 0x00001000u,
		LookAtPOI                   = 0x00002000u,
		Solo                        = 0x00004000u,
		MarkersLocked               = 0x00008000u,
		NullLayer                   = 0x00010000u,
		HideLockedMasks             = 0x00020000u,
		GuideLayer                  = 0x00040000u,
		AdvancedFrameBlending       = 0x00080000u,
		SublayersRenderSeparately   = 0x00100000u,
		EnvironmentLayer            = 0x00200000u,

		AudioVideoActive            = VideoActive | AudioActive,
	}

	/// <summary>
	/// Layer type enumeration
	/// </summary>
	public enum LayerType : byte
	{
		AV = 0,
		Light,
		Camera,
		Text,
		Vector,
	}

	/// <summary>
	/// Light type enumeration
	/// </summary>
	public enum LightType : byte
	{
		Parallel = 0,
		Spot,
		Point,
		Ambient,
	}

	/// <summary>
	/// Camera type enumeration
	/// </summary>
	public enum CameraType : byte
	{
		Perspective = 0,
		Orthographics,
	}

	/// <summary>
	/// Layer quality enumeration
	/// </summary>
	public enum Quality : byte
	{
		Wireframe = 0,
		Draft,
		Best,
	}

	/// <summary>
	/// Track matte enumeration
	/// </summary>
	public enum TrackMatte : byte
	{
		None = 0,
		Alpha,
		NotAlpha,
		Luma,
		NotLuma,
	}

	/// <summary>
	/// Paragraph justification enumeration
	/// </summary>
	public enum ParagraphJustification : byte
	{
		/// <summary>
		/// Numbering starts at 1, so Right is 2 and FullLastLineFull is 7; a zero value names no
		/// member.
		/// </summary>
		Left = 1,
		Right,
		Center,
		FullLastLineLeft,
		FullLastLineRight,
		FullLastLineCenter,
		FullLastLineFull,
	}

	/// <summary>
	/// Blending mode enumeration
	/// </summary>
	public enum Blending : byte
	{
		Normal = 0,
		Dissolve,
		DancingDissolve,
		Darken,
		Multiply,
		ColorBurn,
		ClassicColorBurn,
		LinearBurn,
		DarkerColor,
		Add,
		Lighten,
		Screen,
		ColorDodge,
		ClassicColorDodge,
		LinearDodge,
		LighterColor,
		Overlay,
		SoftLight,
		HardLight,
		LinearLight,
		VividLight,
		PinLight,
		HardMix,
		Difference,
		ClassicDifference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity,
		StencilAlpha,
		StencilLuma,
		SilhouetteAlpha,
		SilhouetteLuma,
		AlphaAdd,
		LuminescentPremul,
		Subtract,
		Devide,
		/// <summary>
		/// Inherit is pinned to 255, the byte maximum, apart from the consecutive run that ends
		/// with Devide at 37.
		/// </summary>
		Inherit = 255,
	}

	/// <summary>
	/// Property CID enumeration
	/// </summary>
	public enum CID : byte
	{
		// CAN BE PLAYBACK FROM PLAYER
		ADBE_AnchorPointX = 0,
		/// <summary>
		/// Each vector property takes three consecutive IDs in X, Y, Z order: anchor point 0 to 2,
		/// position 3 to 5, orientation 6 to 8, rotation 9 to 11, scale 12 to 14.
		/// </summary>
		ADBE_AnchorPointY,
		ADBE_AnchorPointZ,
		ADBE_PositionX,
		ADBE_PositionY,
		ADBE_PositionZ,
		ADBE_OrientationX,
		ADBE_OrientationY,
		ADBE_OrientationZ,
		ADBE_RotateX,
		ADBE_RotateY,
		ADBE_RotateZ,
		ADBE_ScaleX,
		ADBE_ScaleY,
		ADBE_ScaleZ,
		ADBE_Opacity,
		ADBE_Marker,
		ADBE_TimeRemapping,
		/// <summary>
		/// The right level (18) comes before the left (19), so ADBE_TextDocument after the
		/// extension comment is 20.
		/// </summary>
		ADBE_AudioLevelR,
		ADBE_AudioLevelL,

		// EXTENSION
		ADBE_TextDocument,
	}
}
