using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// The one active instance of T in the loaded scenes.
    /// </summary>
    public class MonoSingleton<T> : RGMonoBehaviour where T : MonoBehaviour
    {
        public static T Instance => FindObjectOfType(typeof(T)) as T;
    }
}
