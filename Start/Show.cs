using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// What a player sees to touch, as the start prints it (--show F): at frame F, each touch area on the screen, front
    /// group first, with the point to tap it at (pixels from the bottom left, as --tap takes them).
    /// </summary>
    static class Show
    {
        public static void Print()
        {
            var manager = Assembly.Load("Assembly-CSharp").GetType("TouchWrapper.TouchManager");
            Print(manager.GetField("touchAreaRoot", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            // and what a scene's event system takes touches to: the enabled box colliders of the active objects
            if (UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>() == null) return;
            foreach (var box in UnityEngine.Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled) continue;
                string path = box.gameObject.name;
                for (var t = box.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
                var at = box.transform.position + Vector3.Scale(box.transform.lossyScale, box.offset);
                Debug.Log(string.Format("Show {0}: {1} at {2:0},{3:0}", Time.frameCount, path, at.x, at.y));
            }
        }

        static void Print(object area)
        {
            var type = area.GetType();
            var children = type.GetProperty("Children").GetValue(area) as IList;
            if (children != null)
            {
                foreach (var child in children) Print(child);
                return;
            }
            var collider = type.GetProperty("Collider") == null ? null : type.GetProperty("Collider").GetValue(area);
            var rect = collider == null ? null : collider.GetType().GetProperty("ColliderRect").GetValue(collider) as Rect?;
            if (rect != null && rect.Value.width > 0)
                Debug.Log(string.Format("Show {0}: {1} at {2:0},{3:0}", Time.frameCount, type.GetProperty("Name").GetValue(area), rect.Value.center.x, rect.Value.center.y));
        }
    }
}
