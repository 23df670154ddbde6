/*
 * Runs a small self-check of PlayerTime when constructed. Each test method builds fresh PlayerTime
 * objects, checks one behaviour, and returns true only if every check holds. A failed check jumps
 * to the case_of_end label, which leaves ret false. Any exception is caught and also counts as a
 * failure. The constructor invokes every test in order and counts how many return true. The
 * results depend on the static game state that PlayerTime reads when it picks its time table.
 */
using System.Linq;

using UnityEngine;



namespace Game.Internal.Test
{
	public class TestPlayerTime
	{
		private static System.Func<System.Func<bool>, bool> avx = x => x();

		public TestPlayerTime()
		{
			var test_methods = new System.Collections.Generic.List<System.Func<bool>>()
				{
					test_ctor_0
					, test_ctor_1

					, test_Awake
					, test_Sleep
					, test_Update
				};

			// Count invokes each delegate once, in list order, so every test runs even after an
			// earlier one fails.
			var pass_cnt = test_methods.Count(x => x());
		}

		#region ctor

		#region ctor_0

		private bool test_ctor_0()
		{
			// Stays false unless the code reaches the assignment that follows the last check.
			var ret = false;
			try
			{
				var target = new PlayerTime();
				// Checks the parameterless constructor, which passes MaxTime through to the float
				// constructor.
				ret = target != null && target.AllottedTime == PlayerTime.MaxTime;
			}
			catch
			{
				ret = false;
			}

			return ret;
		}
		#endregion

		#region ctor_1
		private bool test_ctor_1()
		{
			var ret = false;
			try
			{
				PlayerTime target = new PlayerTime(0);
				// Any mismatch skips "ret = true" by jumping straight to the label at the end of
				// the try block.
				if(target.AllottedTime != 0){ goto case_of_end; }

				target = new PlayerTime(30);
				if(target.AllottedTime != 30){ goto case_of_end; }

				target = new PlayerTime(60);
				if(target.AllottedTime != 60){ goto case_of_end; }

				// A value above 60 is expected to come back clamped, because the float constructor
				// caps its argument.
				target = new PlayerTime(61);
				if(target.AllottedTime != 60){ goto case_of_end; }

				ret = true;

				case_of_end: ;
			}
			catch
			{
				ret = false;
			}

			return ret;
		}
		#endregion

		#endregion

		#region Awake
		private bool test_Awake()
		{
			var ret = false;
			try
			{
				//case 1
				var target = new PlayerTime();
				target.Awake(PlayerTime.ThinkKind.Agari);
				if (target.Kind != PlayerTime.ThinkKind.Agari)
				{
					goto case_of_end;
				}
				if (!target.IsActive)
				{
					goto case_of_end;
				}
				// Awake on a timer that is already active must not change Kind, so both later
				// calls should leave it at Agari.
				target.Awake( PlayerTime.ThinkKind.Dahai );
				if (target.Kind != PlayerTime.ThinkKind.Agari)
				{
					goto case_of_end;
				}
				target.Awake( PlayerTime.ThinkKind.Naki );
				if (target.Kind != PlayerTime.ThinkKind.Agari)
				{
					goto case_of_end;
				}
				// case2
				target = new PlayerTime();
				target.Awake(PlayerTime.ThinkKind.Dahai);
				if (target.Kind != (int)PlayerTime.ThinkKind.Dahai)
				{
					goto case_of_end;
				}
				if (!target.IsActive)
				{
					goto case_of_end;
				}

				// case3
				target = new PlayerTime();
				target.Awake( PlayerTime.ThinkKind.Naki );
				if (target.Kind != PlayerTime.ThinkKind.Naki)
				{
					goto case_of_end;
				}
				if (!target.IsActive)
				{
					goto case_of_end;
				}

				ret = true;

			case_of_end: ;
			}
			catch
			{
				ret = false;
			}
			return ret;
		}
		#endregion

		#region Sleep
		private bool test_Sleep()
		{
			var ret = false;
			try
			{
				// case1
				var target = new PlayerTime();
				target.Awake(PlayerTime.ThinkKind.Agari);
				// Checks that Sleep clears IsActive after each kind of Awake.
				target.Sleep();
				if (target.Kind != PlayerTime.ThinkKind.Agari)
				{
					goto case_of_end;
				}
				if (target.IsActive)
				{
					goto case_of_end;
				}

				// case2
				target = new PlayerTime();
				target.Awake(PlayerTime.ThinkKind.Dahai);
				target.Sleep();
				if (target.Kind != (int)PlayerTime.ThinkKind.Dahai)
				{
					goto case_of_end;
				}
				if (target.IsActive)
				{
					goto case_of_end;
				}

				// case3
				target = new PlayerTime();
				target.Awake( PlayerTime.ThinkKind.Naki );
				target.Sleep();
				if (target.Kind != PlayerTime.ThinkKind.Naki)
				{
					goto case_of_end;
				}
				if (target.IsActive)
				{
					goto case_of_end;
				}

				ret = true;

			case_of_end: ;
			}
			catch
			{
				ret = false;
			}
			return ret;
		}
		#endregion

		#region Update
		private bool test_Update()
		{
			var ret = false;
			try
			{
				// case 1
				var target = new PlayerTime(60);
				// Before Awake the timer is inactive, so Update must not touch the allotted time.
				target.Update();
				if(target.AllottedTime != 60){
					goto case_of_end;
				}

				// case 2
				target.Awake(PlayerTime.ThinkKind.Agari);
				// After Awake, Update measures ThinkTime from real time, and the check expects
				// part of the allotted time to be spent.
				target.Update();
				if(target.AllottedTime >= 60){
					goto case_of_end;
				}

				ret = true;

			case_of_end: ;
			}
			catch
			{
				ret = false;
			}
			return ret;
		}
		#endregion
	}
}
