/*
 * Passes messages between Unity and the app. A static click event lets listeners subscribe without
 * an instance, face-lost and face-type reports go to the log, and pause and start toggle the AR
 * camera that ARCameraManager's index selects.
 */
using UnityEngine;
using DevelopEngine;
namespace DordeRix
{
    /// <summary>
    /// Unity 与外部 App 之间的消息
    /// </summary>
    public class MessageManager : MonoSingleton<MessageManager>
    {
        public static event System.Action OnStartRecommendClick;

        /// <summary>
        /// 点击开始推荐按钮
        /// </summary>
        public void StartRecommendClick()
        {
            // Invoking an event with no subscribers would throw a NullReferenceException, so a
            // click with no listener does nothing.
            if (OnStartRecommendClick != null)
            {
                OnStartRecommendClick();
            }
        }

        public void OnLoseFace(bool isCorrect)
        {
            Debug.Log("OnLoseFace " + isCorrect);
        }

        public void SendFaceTypeId(int id, string name)
        {
            Debug.Log("SendFaceTypeId " + id + " " + name);
        }

        public void PauseUnityCamera()
        {
            CurrentCamera().enabled = false;
        }

        public void StartUnityCamera()
        {
            CurrentCamera().enabled = true;
        }

        Camera CurrentCamera()
        {
            ARCameraManager manager = ARCameraManager.Instance;
            // The index is read at each call and is not bounds-checked; an index out of range
            // throws IndexOutOfRangeException.
            return manager.arCameras[manager._CurrentClickCameraIndex];
        }
    }
}
