/*
 * Component lookups that widen their search step by step, with camera and screen helpers built on
 * them.
 */
using UnityEngine;

namespace DraveBex
{
    public static class Misc
    {
        /// <summary>
        /// Checks the given transform first, then each parent up to the root. Destroyed or missing
        /// objects count as null.
        /// </summary>
        public static TYPE GetComponentUpwards<TYPE> (Transform t) where TYPE : Component
        {
            while (t)
            {
                var comp = t.gameObject.GetComponent<TYPE>();
                if (comp)
                {
                    return comp;
                }
                t = t.parent;
            }

            return null;
        }

        /// <summary>
        /// Searches the transform and its ancestors, then the whole hierarchy under its root, then
        /// any active object in the scene.
        /// </summary>
        public static TYPE GetCompnentGlobal<TYPE> (Transform t) where TYPE : Component
        {
            var comp = (TYPE)null;
            if(t)
            {
                comp = GetComponentUpwards<TYPE>(t);
                if(!comp)
                {
                    comp = t.root.GetComponentInChildren<TYPE>();
                }
            }

            if(!comp)
            {
                comp = (TYPE)GameObject.FindObjectOfType(typeof(TYPE));
            }

            return comp;
        }

        /// <summary>
        /// Uses Camera.main when no camera is found anywhere.
        /// </summary>
        public static Camera GetMyCamera (GameObject go)
        {
            var myCam = Misc.GetCompnentGlobal<Camera>(go.transform);
            if (myCam != null) return myCam;
            return Camera.main;
        }

        public static AEAuthScreenManager GetMyScreen (GameObject go)
        {
            var myScreen = Misc.GetCompnentGlobal<AEAuthScreenManager>(go.transform);
            return myScreen;
        }
    }
}
