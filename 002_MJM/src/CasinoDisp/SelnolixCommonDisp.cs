/*
 * Forwards showing and hiding of the maintenance plate to Selnolix.GameManager; Dispose hides the
 * plate whether or not it was shown.
 */
using UnityEngine;
using MJM;
using AE;

namespace CasinoDisp
{
    public class SelnolixCommonDisp : System.IDisposable
    {
        public SelnolixCommonDisp()
        {
        }

        public void Dispose()
        {
            DeactivateNoticeClosePlate();
        }

        public void ActivateNoticeClosePlate()
        {
            global::Selnolix.GameManager.ActivateMaintenancePlate();
        }

        public void DeactivateNoticeClosePlate()
        {
            global::Selnolix.GameManager.DeactivateMaintenancePlate();
        }
    }
}
