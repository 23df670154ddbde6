/*
 * Holds a BusyAuth for as long as the wrapped sequence is active. The BusyAuth is created right
 * after the wrapped OnEntry and is named after the wrapped sequence's runtime type. OnExit
 * disposes it in a finally block even if the wrapped exit throws.
 */
using UnityEngine;
using MJM.SystemUI;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスのBusyオーソリを自動でとるオーソリ
    /// </summary>
    public class BusyAuthDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T>
    {
        private BusyAuth busyAuth;

        private string targetName;

        /// <summary>
        /// シーケンスを指定してBusyオーソリを修飾するシーケンスを作成。
        /// </summary>
        /// <param name="target">シーケンス</param>
        public BusyAuthDecorator(SequenceBase<T> target, T parent)
            : base(target, parent)
        {
            // The name is captured here because the base class keeps the wrapped sequence private;
            // decorators nested inside give their own decorator type name.
            this.targetName = target.GetType().ToString();
        }
        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            // The label reads, for example, "Ns.Foo's BusyAuthDecorator" for a wrapped type
            // Ns.Foo.
            this.busyAuth = new BusyAuth(string.Format("{0}'s BusyAuthDecorator", this.targetName), true);
        }
        /// <summary>
        /// 終了
        /// </summary>
        public override void OnExit()
        {
            try
            {
                base.OnExit();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Null when OnEntry never ran or OnExit already released it, so the disposal
                // happens at most once.
                if (this.busyAuth != null)
                {
                    this.busyAuth.Dispose();
                    this.busyAuth = null;
                }
            }
        }
    }

}
