/*
 * Base class for recovery sequences. It hands the shared RecoveryData to subclasses and holds a
 * BusyAuth named after the concrete subclass from OnEntry until OnExit disposes it.
 */
using MJM.Sequence;
using MJM.SystemUI;

namespace Login
{
	/// <summary>
	/// 復帰処理シーケンスの基底クラス。
	/// </summary>
	abstract class RecoverySequenceBase : SequenceBase<LoginSequenceManager>
	{
		protected RecoveryData recoveryData;
		private BusyAuth busyAuth;

		public RecoverySequenceBase( RecoveryData data, LoginSequenceManager parent )
			: base( parent )
		{
			recoveryData = data;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			busyAuth = new BusyAuth( GetType().Name, true );
		}

		public override void OnExit()
		{
			if( busyAuth != null ) {
				busyAuth.Dispose();
				busyAuth = null;
			}

			// The BusyAuth is released before the base exit runs.
			base.OnExit();
		}
	}
}
