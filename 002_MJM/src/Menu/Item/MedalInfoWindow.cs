/*
 * Shows the player's bronze, silver and gold medal counts in a paused player on the item menu
 * screen, with an optional looping blink player created on demand. set stores the counts and
 * writes each one to its text layer. changeMode creates the blink player for WITH_BLINK and
 * disposes it for any other mode, and Dispose releases both players.
 */
using System;
using UnityEngine;
using AEU = DraveBex;

namespace Menu.Item
{
	/// <summary>
	/// メダル枚数表示ウィンドウ
	/// </summary>
	public class MedalInfoWindow : IDisposable
	{
		public enum Mode
		{
			DEFAULT,

			WITH_BLINK,
		};

		/// <summary>
		/// These keep the values passed to set without clamping; only the displayed text is capped.
		/// </summary>
		private int m_nb_bronze;
		private int m_nb_silver;
		private int m_nb_gold;

		private DraveBex.AEPlayer m_contents = null;
		private DraveBex.AEPlayer m_blink_effect = null;

		public MedalInfoWindow(AEAuthFileSet in_fileset)
		{
			// メダル枚数表示
			this.m_contents = DraveBex.AEItemCreator.CreateAEPlayar(
										DraveBex.FileSets.CMN.USERDATA.CompList.MEDAL, 
										in_fileset, 
										DraveBex.AEScreens.ItemMenu);
			// The blink player gets priority 51, one below this one.
			this.m_contents.priority = 52;
			if (this.m_contents != null)
			{
				this.m_contents.Pause();
			}

			// Fills all three text layers with 0 straight away.
			this.set(0, 0, 0);
		}

		public DraveBex.AEPlayer aeItem
		{
			get
			{
				return this.m_contents;
			}
		}

		public DraveBex.AEPlayer aeItem_BlinkEffect
		{
			get
			{
				return this.m_blink_effect;
			}
		}

		// メダル枚数
		public void set(int in_nb_bronze, int in_nb_silver, int in_nb_gold)
		{
			m_nb_bronze = in_nb_bronze;
			m_nb_silver = in_nb_silver;
			m_nb_gold = in_nb_gold;

			if (this.m_contents == null)
			{
				return;
			}
			AEWidget.Footage.FontFootage nb_bronz = this.m_contents.FindTextLayer("BRONZ__TEXT");
			// Capped at 9999 before grouping, so 12345 is shown as 9999 formatted with N0, for
			// example "9,999" under a culture that groups with commas.
			nb_bronz.Text = string.Format("{0:N0}", Mathf.Min(9999, m_nb_bronze));

			AEWidget.Footage.FontFootage nb_silver = this.m_contents.FindTextLayer("SILVER__TEXT");
			nb_silver.Text = string.Format("{0:N0}", Mathf.Min(9999, m_nb_silver));

			AEWidget.Footage.FontFootage nb_gold = this.m_contents.FindTextLayer("GOLD__TEXT");
			nb_gold.Text = string.Format("{0:N0}", Mathf.Min(9999, m_nb_gold));
		}

		public void changeMode(Mode in_mode)
		{
			if (in_mode == Mode.WITH_BLINK)
			{
				// Calling with WITH_BLINK again while the player exists keeps it instead of
				// creating a second one.
				if (this.m_blink_effect == null)
				{
					// ウインドウを光らす演出
					AEAuthScreenManager aeSm = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu);
					this.m_blink_effect = DraveBex.AEItemCreator.CreateAEPlayar(
												DraveBex.FileSets.MENU.ITEM.CompList.WALLET_BASE,
												DraveBex.FileSets.MENU.ITEM.FileSet,
												aeSm);
					// Created looping but paused; nothing in this class starts it playing.
					this.m_blink_effect.wrapMode = AEU.WrapMode.Loop;
					this.m_blink_effect.Pause();
					this.m_blink_effect.priority = 51;
				}
			}
			else
			{
				// DEFAULT, or any other mode, removes the effect.
				if (this.m_blink_effect != null)
				{
					this.m_blink_effect.Dispose();
					this.m_blink_effect = null;
				}
			}
		}

		public void Dispose()
		{
			if (this.m_contents != null)
			{
				this.m_contents.Dispose();
				this.m_contents = null;
			}
			if (this.m_blink_effect != null)
			{
				this.m_blink_effect.Dispose();
				this.m_blink_effect = null;
			}
		}
	}
}
