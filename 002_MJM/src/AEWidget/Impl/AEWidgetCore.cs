using UnityEngine;
using DraveBex;

namespace AEWidget.Impl
{
    public partial class AEWidgetCore<AEItem, Command>
    {
        /// <summary>
        /// Creates the widget's item on the screen (at the screen's origin, where its owner places it) and
        /// a watcher that releases the widget when the item's GameObject is destroyed from outside.
        /// </summary>
        public AEWidgetCore(string name, AEAuthScreenManager aeManager)
        {
            this.name = name;
            this.stateMachine = new AEWidget.StateMachine.StateMachine<Command>();
            this.aeItem = AEItemCreator.CreateAEItem<AEItem>(name, aeManager);
            if (this.aeItem == null)
            {
                UnityEngine.Debug.LogWarning("AEWidgetCore : cannot create [" + name + "], no screen manager.");
                return;
            }
            this.aeWidgetBeh = this.aeItem.gameObject.AddComponent<AEWidgetBeh>();
            this.aeWidgetBeh.onDestroy = this.OnDestroy;
        }

        public GameObject gameObject
        {
            get { return aeItem != null ? aeItem.gameObject : null; }
        }

        public Transform transform
        {
            get { return aeItem != null ? aeItem.transform : null; }
        }
    }
}
