/*
 * Holds the models and deactivates each of them on a mode change.
 */
using UnityEngine;
using DevelopEngine;
namespace DordeRix
{
    public class ModelManager : MonoSingleton<ModelManager>
    {
        /// <summary>
        /// The array starts empty, so _OnChangeMode does nothing before models are assigned.
        /// </summary>
        public GameObject[] models = new GameObject[0];   //脸上戴的眼镜

        /// <summary>
        /// 重新识别时摘下眼镜
        /// </summary>
        public void _OnChangeMode()
        {
            foreach (GameObject model in models)
            {
                model.SetActive(false);
            }
        }
    }
}
