// Stand-in for the Unity engine: rendering enums (UnityEngine.Rendering); values only, nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
