/*
 * Holds the AR cameras and the index MessageManager uses to pick one.
 */
using UnityEngine;
using DevelopEngine;
namespace DordeRix
{
    public class ARCameraManager : MonoSingleton<ARCameraManager>
    {
        public Camera[] arCameras;
        public int _CurrentClickCameraIndex;
    }
}
