/*
 * Settings page with three sliders for BGM, sound effect and commentary voice volume, each placed
 * at a position layer and bound to a device volume in the passed setting. Stored volumes are
 * integers up to 100 and the sliders run from 0 to 1. Each change writes straight back into the
 * setting, and Dispose releases the sliders before the base page.
 */
using System;

using UnityEngine;
using MJM;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using Sound;
using FileSets = DraveBex.FileSets;

namespace Menu {
  namespace Config {
    public class VolumePage : ConfigPageBase {
      private Slider bgmVolumeSlider;
      private Slider seVolumeSlider;
      private Slider voiceVolumeSlider;

      public VolumePage(AEAuthScreenManager in_ae_manager, global::Config.ConfigSetting in_setting, ConfigMenuWindow in_parent)
        : base(in_ae_manager, in_setting, in_parent) {
        setupPageBase(AEItemCreator.CreateAEPlayar(FileSets.MENU.SETTING_NEW.CompList.MENU_VOLUME, aeManager));

        bgmVolumeSlider = new Slider(pageImagePlayer, "BGM__POS");
        // Stored values above 100 are capped, so 120 shows as 1.0 on the slider.
        bgmVolumeSlider.SetValue( Mathf.Min( in_setting.Device.BGMVolume, 100 ) / 100.0f);
        bgmVolumeSlider.OnValueChange.AddEventListener(delegate(float val) {
          // The cast truncates, so a slider value of 0.555 is stored as 55.
          in_setting.Device.BGMVolume = (int)(val * 100);
        });

        seVolumeSlider = new Slider(pageImagePlayer, "SE__POS");
        seVolumeSlider.SetValue(Mathf.Min( in_setting.Device.SEVolume, 100 ) / 100.0f);
        seVolumeSlider.OnValueChange.AddEventListener(delegate(float val) {
          in_setting.Device.SEVolume = (int)(val * 100);

        });

        voiceVolumeSlider = new Slider(pageImagePlayer, "JIKKYOU__POS");
        voiceVolumeSlider.SetValue(Mathf.Min( in_setting.Device.CommentVolume, 100 ) / 100.0f);
        voiceVolumeSlider.OnValueChange.AddEventListener(delegate(float val) {
          in_setting.Device.CommentVolume = (int)(val * 100);

        });

        var label = pageImagePlayer.FindTextLayer("BACKGROUND_AUDIO__TEXT");
        // The background audio label is cleared when the layer is present.
        if (label != null) label.Text = String.Empty;
      }

      /// <summary>
      /// 破棄
      /// </summary>
      public override void Dispose() {
        if (bgmVolumeSlider != null) bgmVolumeSlider.Dispose();
        if (seVolumeSlider != null) seVolumeSlider.Dispose();
        if (voiceVolumeSlider != null) voiceVolumeSlider.Dispose();
        base.Dispose();
      }
    }
  }
}
