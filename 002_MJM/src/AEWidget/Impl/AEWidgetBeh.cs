using UnityEngine;

namespace AEWidget.Impl
{
    /// <summary>
    /// Sits on a widget's GameObject and tells the widget core when that object is destroyed.
    /// </summary>
    public class AEWidgetBeh : MonoBehaviour
    {
        public System.Action onDestroy;

        void OnDestroy()
        {
            var action = onDestroy;
            onDestroy = null;
            if (action != null)
                action();
        }
    }
}
