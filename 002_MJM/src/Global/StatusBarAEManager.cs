/*
 * Lazily created singleton that holds the status bar's loaded animation file set and the bar
 * screen manager on which StatusBar and WindowCloseButton build their players. Start creates it
 * once and marks the whole hierarchy above the screen manager to survive scene loads, and later
 * calls do nothing. Instance calls Start when needed. Reset destroys the manager component and
 * drops the instance, so the next access rebuilds it.
 */
using System;
using UnityEngine;

namespace Global
{
    public class StatusBarAEManager
    {

        /// <summary>
        /// Draw priorities for bar players; StatusBar creates every part at Base.
        /// </summary>
        public enum Priority
        {
            Base = 0,
            Button,
        }

        static StatusBarAEManager theInstance = null;

        public AEAuthFileSet StatusBarAEFileSet { get; private set; }
        public AEAuthScreenManager BarScreenManager { get; private set; }
        public DraveBex.AELayoutPivot PivotMiddleCenter { get; private set; }
        public DraveBex.AELayoutPivot PivotMiddleRight { get; private set; }
        public DraveBex.AELayoutPivot PivotMiddleLeft { get; private set; }

        public static void Start()
        {
            if (theInstance == null)
            {
                theInstance = new StatusBarAEManager
                {
                    StatusBarAEFileSet = DraveBex.FileManager.LoadFileAssets("AE/CMN/STATUSBAR"),
                    BarScreenManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.Bar),
                };

                // 画面のルートコンポーネントをDestroyしないように
                GlobalUtility.DontDestroyOnLoadRecursive(findRootComponent(theInstance.BarScreenManager));
            }
        }

        public static void Reset()
        {
            if (theInstance != null)
            {
                UnityEngine.Object.Destroy(theInstance.BarScreenManager);
                theInstance.StatusBarAEFileSet = null;
                theInstance.BarScreenManager = null;

                theInstance = null;
            }
        }

        public static StatusBarAEManager Instance
        {
            get
            {
                if (theInstance == null)
                {
                    Start();
                }
                return theInstance;
            }
        }

        /// <summary>
        /// Climbs the transform parents recursively and returns the topmost one, so the
        /// don't-destroy call covers the whole tree that contains the manager.
        /// </summary>
        private static Component findRootComponent(Component comp)
        {
            if (comp.transform.parent == null)
            {
                return comp;
            }
            else
            {
                return findRootComponent(comp.transform.parent);
            }
        }
    }
}
