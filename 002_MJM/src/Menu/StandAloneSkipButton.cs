/*
 * Skip button built from the bottom bar's right-icon part: pushing it plays a system sound, the
 * widget is scaled to the screen resolution, and the SKIP layer inside its ICON composition is
 * made visible.
 */
using UnityEngine;

namespace MJM
{
    /// <summary>
    /// スキップボタン（ボトムバーに載せない単独版）。
    /// ボトムバーの右アイコン部品に SKIP アイコンを出し、渡された優先度と画面に置く。
    /// 持ち主が Dispose する。
    /// </summary>
    public class StandAloneSkipButton : AEWidget.LoopPushMarkerButton
    {
        public StandAloneSkipButton(int priority, AEAuthScreenManager screen)
            : base(Global.BottomBarAEManager.Instance.BarFileAsset, "BTN_RIGHTICON", priority, screen)
        {
            this.OnPush.AddEventListener(sender => SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, false, 0.0f, null));
            this.transform.localScale *= ScreenUtil.getResolutionScale();
            // If the ICON layer is missing, the NullReferenceException is caught and the button is
            // kept without the SKIP layer shown.
            try
            {
                AE.ILayer iconCompLayer = aePlayer.composition.FindLayerByName("ICON");
                AE.IComposition iconComp = iconCompLayer.sourceItem as AE.IComposition;
                DraveBex.AEFunctions.SetVisibleLayer(iconComp, "SKIP", true);
            }
            catch (System.NullReferenceException) { }
        }
    }
}
