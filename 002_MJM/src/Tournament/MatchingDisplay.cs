/*
 * Builds the tournament stage plate. Of the four stage layers, only the one matching Args.StageID
 * is shown, and that layer gets the current rank text and the TOP_EFF effect.
 */
using System;
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using AEWidget.Footage;

namespace Tournament
{
	/// <summary>
	/// オフィシャル大会演出
	/// </summary>
	public class MatchingDisplay : IDisposable
	{
		public class Args
		{
			public readonly StageID StageID;
			/// <summary>
			/// A null or non-positive rank is shown as "---位".
			/// </summary>
			public readonly int? CurrentRank;
			/// <summary>
			/// TOP_EFF is shown only when this is true; null hides it.
			/// </summary>
			public readonly bool? IsCurrentRankWin;

			public Args(StageID stage_id, int? current_rank, bool? is_current_rank_win)
			{
				this.StageID = stage_id;
				this.CurrentRank = current_rank;
				this.IsCurrentRankWin = is_current_rank_win;
			}
		}

		DraveBex.AEPlayer m_stage_plate;
		public MatchingDisplay(Args in_args)
		{
			var auth = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.TOUR_STG.CompList.TOUR_STAGE, DraveBex.FileSets.MATCHING.TOUR_STG.FileSet, Matching.MatchingAEManager.Instance.UserScreenManager);
			// If the player can't be created, m_stage_plate stays null and Dispose does nothing.
			if (auth != null)
			{
				auth.wrapMode = AEU.WrapMode.ClampForever;
				auth.priority = 16;

				Action<string, StageID> update_disp = (layer_name, stage_id) =>
				{
					const bool TRUE = true;
					bool is_set = (stage_id == in_args.StageID);
					var layer = DraveBex.AEFunctions.FindLayer(auth, layer_name);
					if (layer != null)
					{
						layer.videoActive = is_set;
						if (is_set)
						{
							var rank_disp = auth.FindTextLayerByPath(layer_name + "/RANK/RANK__TEXT");
							if (rank_disp != null)
							{
								var rank = in_args.CurrentRank.HasValue ? in_args.CurrentRank.Value : 0;
								if (rank <= 0)
								{
									rank_disp.Text = "---位";
								}
								else
								{
									rank_disp.Text = string.Format("{0}位", rank);
								}
							}

							var top_eff = layer.FindLayerByName("TOP_EFF");
							if (top_eff != null)
							{
								top_eff.videoActive = (in_args.IsCurrentRankWin.HasValue && (in_args.IsCurrentRankWin.Value == TRUE));
							}
						}
					}
				};

				// 上書きを繰り返すだけ
				update_disp("STG1", StageID.Stage1);
				update_disp("STG2", StageID.Stage2);
				update_disp("STG3", StageID.Stage3);
				// The fourth layer, STG4, stands for the Final stage.
				update_disp("STG4", StageID.Final);

				auth.Play();
				m_stage_plate = auth;
			}
		}

		public void Dispose()
		{
			if (m_stage_plate != null)
			{
				m_stage_plate.Dispose();
				m_stage_plate = null;
			}
		}

	}
}
