/*
 * Owns the settings dialog. It loads one ConfigSetting and builds the mask, the paused window
 * frame and a close button, then shows one content page at a time. Every page gets the same
 * setting object and this window. Pages switch through changeConfigPage, which disposes the old
 * page and back button before creating new ones. Each non-top page records its parent in backPage
 * for the back button, and closing, by button or Android back key, sets the flag that IsFinish
 * reports.
 */
using System;
using DraveBex;
using AEWidget;
using Config;
using MJM;
using MJM.SystemUI;
using MJM.SystemUI.Android;

namespace Menu.Config
{
	public class ConfigMenuWindow : IDisposable
	{
		/// <summary>
		/// TOP leads to VOLUME, ADDON, EFFECT, VOICE and OTHER. The remaining pages sit one level
		/// below EFFECT, VOICE or OTHER, as set by the cases in changeConfigPage.
		/// </summary>
		public enum ConfigPage
		{
			MENU_TOP,
			MENU_VOLUME,
			MENU_ADDON,
			MENU_EFFECT,
			MENU_VOICE,
			MENU_OTHER,
			MENU_COMMENTARY,
			MENU_DORA_COLOR,
			MENU_AGARI_EFFECT,
			MENU_DORAMEKURI,
			MENU_GODHAND,
			MENU_NICKNAME,
			MENU_VIBRATION,
			MENU_SPVOICE,
			MENU_SAFEMARK,
			MENU_EVENTRAXA,
			MENU_HOST_VOICE,
			MENU_COMMENTATOR_VOICE,
			MENU_KOUHAIPAI
		}

		/// <summary>
		/// Close control that also answers the Android back key. It registers itself with
		/// BackButtonEventManager when constructed and removes that registration in Dispose.
		/// </summary>
		private class CloseButton : IAndroidBackButton
		{
			public LoopPushMarkerButton button;

			/// <summary>
			/// Set once the close press animation ends; ConfigMenuWindow.IsFinish returns it.
			/// </summary>
			public bool isEnd;

			public SpriteBase aeItem
			{
				get
				{
					return button.aeItem;
				}
			}

			public CloseButton(AEAuthScreenManager _aeManager)
			{
				isEnd = false;
				button = new LoopPushMarkerButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, DraveBex.FileSets.MENU.SETTING_NEW.CompList.BTN_CLOSE, 2, _aeManager, null);
				button.OnPush.AddEventListener(delegate
				{
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D, false, 0f, null);
				});
				button.OnPushAnimEnded.AddEventListener(delegate
				{
					isEnd = true;
				});
				BackButtonEventManager.getInstance().pushButton(this);
			}

			public void onAndroidBackButtonPush()
			{
				// Fires the animation-ended event directly, so the back key sets isEnd without
				// playing the push sound or animation.
				button.OnPushAnimEnded.Exec(button);
			}

			public void Dispose()
			{
				button.Dispose();
				BackButtonEventManager.getInstance().popMatchButton(this);
			}
		}

		private ConfigSetting setting;

		private AEPlayer baseImagePlayer;

		private AEAuthScreenManager aeManager;

		private FullScreenMaskSprite mask;

		private CloseButton closeButton;

		private LoopPushMarkerButton backButton;

		private ConfigPageBase contentsPage;

		/// <summary>
		/// Page the back button returns to. Every changeConfigPage case sets it, and it is read
		/// only when the back press animation ends.
		/// </summary>
		private ConfigPage backPage;

		public ConfigMenuWindow(AEAuthScreenManager in_ae_manager)
		{
			aeManager = in_ae_manager;
			// A single setting instance is shared by all pages, and their button delegates edit it
			// in place.
			setting = ConfigWatcher.Load();
			mask = new FullScreenMaskSprite(0, AEScreens.ItemMenu);
			baseImagePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.SETTING_NEW.CompList.WINDOW, aeManager);
			baseImagePlayer.priority = 1;
			baseImagePlayer.Pause();
			closeButton = new CloseButton(aeManager);
			// Places the close button on the frame's BTN_CLOSE__POS layer.
			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_CLOSE__POS", closeButton.aeItem);
			changeConfigPage(ConfigPage.MENU_TOP);
		}

		public bool IsFinish()
		{
			// Returns false until the close button exists, then returns true once its press
			// animation ends or the back key has been handled.
			if (closeButton == null)
			{
				return false;
			}
			return closeButton.isEnd;
		}

		public void changeConfigPage(ConfigPage in_page)
		{
			// The old page and back button are released first, so only one page and at most one
			// back button exist at a time.
			if (contentsPage != null)
			{
				contentsPage.Dispose();
				contentsPage = null;
			}
			disposeBackButton();
			switch (in_page)
			{
			case ConfigPage.MENU_TOP:
			// Every enum member has its own case, so default catches only out-of-range values,
			// which fall back to the top page.
			default:
				backPage = ConfigPage.MENU_TOP;
				// The top page gets no back button; the close button is the way out from here.
				contentsPage = new TopPage(aeManager, setting, this);
				break;
			case ConfigPage.MENU_VOLUME:
				backPage = ConfigPage.MENU_TOP;
				contentsPage = new VolumePage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_ADDON:
				backPage = ConfigPage.MENU_TOP;
				contentsPage = new AddonPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_EFFECT:
				backPage = ConfigPage.MENU_TOP;
				contentsPage = new EffectPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_VOICE:
				backPage = ConfigPage.MENU_TOP;
				contentsPage = new VoicePage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_OTHER:
				backPage = ConfigPage.MENU_TOP;
				contentsPage = new OtherPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_DORA_COLOR:
				// The effect detail pages, from here down to KOUHAIPAI, return to the effect menu.
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new DoraColorPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_AGARI_EFFECT:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new AgariEffectPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_DORAMEKURI:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new DoramekuriPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_GODHAND:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new GodhandPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_VIBRATION:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new VibrationPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_SAFEMARK:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new SafeMarkPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_EVENTRAXA:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new EventRaxaPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_KOUHAIPAI:
				backPage = ConfigPage.MENU_EFFECT;
				contentsPage = new ConfigKouHaipaiPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_COMMENTARY:
				// The voice-related pages, from here through COMMENTATOR_VOICE, return to the
				// voice menu.
				backPage = ConfigPage.MENU_VOICE;
				contentsPage = new CommentaryPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_SPVOICE:
				backPage = ConfigPage.MENU_VOICE;
				contentsPage = new OtherSpVoicePage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_HOST_VOICE:
				backPage = ConfigPage.MENU_VOICE;
				contentsPage = new HostSelectPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_COMMENTATOR_VOICE:
				backPage = ConfigPage.MENU_VOICE;
				contentsPage = new CommentatorSelectPage(aeManager, setting, this);
				createBackButton();
				break;
			case ConfigPage.MENU_NICKNAME:
				// The nickname page returns to the other-settings menu.
				backPage = ConfigPage.MENU_OTHER;
				contentsPage = new NicknamePage(aeManager, setting, this);
				createBackButton();
				break;
			}
		}

		public void Dispose()
		{
			// Saving comes before teardown, so changes made on the last open page are kept.
			ConfigWatcher.Save(setting);
			if (contentsPage != null)
			{
				contentsPage.Dispose();
			}
			disposeBackButton();
			if (closeButton != null)
			{
				closeButton.Dispose();
			}
			if (baseImagePlayer != null)
			{
				baseImagePlayer.Dispose();
			}
			if (mask != null)
			{
				mask.Dispose();
			}
		}

		/// <summary>
		/// Persists the shared setting without closing the window.
		/// </summary>
		public void Save()
		{
			ConfigWatcher.Save(setting);
		}

		private void createBackButton()
		{
			LoopPushMarkerButton loopPushMarkerButton = new LoopPushMarkerButton(DraveBex.FileSets.MENU.SETTING_NEW.FileSet, "BTN_BACK", 5, aeManager, null);
			// One-time listeners are enough because every page change disposes this button and
			// creates a new one.
			loopPushMarkerButton.OnPush.AddOnceEventListener(delegate
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0f, null);
			});
			loopPushMarkerButton.OnPushAnimEnded.AddOnceEventListener(delegate
			{
				// backPage is read when the animation ends, and at that point it holds the parent
				// of the page this button was created for.
				changeConfigPage(backPage);
			});
			AEFunctions.SnapToAELayer(baseImagePlayer, "BTN_BACK__POS", loopPushMarkerButton.aeItem);
			backButton = loopPushMarkerButton;
		}

		/// <summary>
		/// Called before each page is built and again from Dispose.
		/// </summary>
		private void disposeBackButton()
		{
			if (backButton != null)
			{
				backButton.Dispose();
			}
		}
	}
}
