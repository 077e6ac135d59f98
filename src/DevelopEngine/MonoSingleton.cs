/*
 * Gives each subclass T one lazily found instance. The first Instance read takes the first T on an
 * active object, or else creates a GameObject named after T that carries one, and caches it per T.
 */
using UnityEngine;

namespace DevelopEngine
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        /// <summary>
        /// 场景中的 T，没有则新建一个
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
