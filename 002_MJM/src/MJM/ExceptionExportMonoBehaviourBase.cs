/*
 * Base for MonoBehaviours whose per-frame work must not let an exception escape. Update calls the
 * subclass's OnUpdate inside a try block and records any exception in a static pool keyed by the
 * component instance. GetExceptions reports the pool by component type, ClearExceptions empties
 * the lists but keeps the keys, and OnDestroy removes a destroyed component's entry.
 */
namespace MJM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public abstract class ExceptionExportMonoBehaviourBase : MonoBehaviour
    {
        /// <summary>
        /// どのスクリプトで起きたか、例外を管理
        /// </summary>
        protected static Dictionary<ExceptionExportMonoBehaviourBase, List<Exception>> ExceptionPool = new Dictionary<ExceptionExportMonoBehaviourBase, List<Exception>>();

        /// <summary>
        /// 起きた例外リストを取得
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<Prj.Tuple<System.Type, List<Exception>>> GetExceptions()
        {
            // Several instances of one type give several tuples with the same type, and each list
            // is handed out as it is, not copied.
            return ExceptionPool.Select( elem => Prj.TupleUtil.Make( elem.Key.GetType(), elem.Value ) );
        }

        /// <summary>
        /// 例外クリア
        /// </summary>
        public static void ClearExceptions()
        {
            // Only the lists are cleared, not the dictionary itself, so iterating the keys while
            // doing so is fine.
            Dictionary<ExceptionExportMonoBehaviourBase, List<Exception>>.KeyCollection scripts = ExceptionPool.Keys;
            foreach( ExceptionExportMonoBehaviourBase script in scripts )
            {
                if( ExceptionPool[ script ] != null )
                {
                    ExceptionPool[ script ].Clear();
                }
            }
        }

        protected abstract void OnUpdate();

        /// <summary>
        /// Subclasses that override this must call the base, or the pool keeps entries for
        /// destroyed components.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // クリア
            if( ExceptionPool.ContainsKey( this ) )
            {
                ExceptionPool.Remove( this );
            }
        }

        // Update is called once per frame
        protected void Update()
        {
            try
            {
                OnUpdate();
            }
            catch( Exception ec )
            {
                // ない場合はリストを追加
                if( ExceptionPool.ContainsKey( this ) == false )
                {
                    // The list is created on the first exception, so components that never throw
                    // have no entry in the pool.
                    ExceptionPool.Add( this, new List<Exception>() );
                }
                ExceptionPool[ this ].Add( ec );
            }
        }
    }
}
