using UnityEngine;

namespace WiiUPlugins
{
    /**
     * This component should always be in your scene
     * and is responsible for initializing and shutting down all of
     * the plugins
     */ 
    public class LifecycleComponent : MonoBehaviour
    {
        /// <summary>
        /// Cleared by ReInit if any plugin fails to initialise, which skips both finalisers on
        /// quit.
        /// </summary>
        public static bool MiiversInit = false;

        /// <summary>
        /// Init Unity3D callback
        /// </summary>
        void Awake()
        {
            AccountSystemBridge.Init();
            MiiverseBridge.Init();
            Miiverse.Init(true);
            MiiversInit = true;
        }

        /// <summary>
        /// Miiverse is shut down before the account system, the reverse of the Awake order.
        /// </summary>
        void OnApplicationQuit()
        {
            if (MiiversInit)
            {
                MiiverseBridge.Finalize_Lib();
            }
            if (MiiversInit)
            {
                AccountSystemBridge.Finalize_Lib();
            }
        }

        /// <summary>
        /// Stops at the first failed Init because of the short-circuit &amp;&amp;, and stays false
        /// once any step has failed.
        /// </summary>
        public static void ReInit()
        {
            MiiversInit = MiiversInit && AccountSystemBridge.Init();
            MiiversInit = MiiversInit && MiiverseBridge.Init();
            MiiversInit = MiiversInit && Miiverse.Init(true);
        }
    }
}
