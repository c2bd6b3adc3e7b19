using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// An object the ObjectPooler hands out: Init when handed out, CleanUp when it comes back.
    /// </summary>
    public abstract class PoolableObject : RGMonoBehaviour
    {
        /// <summary>
        /// The pool this object belongs to.
        /// </summary>
        public ObjectPooler Pool { get; set; }

        public abstract void Init();

        public abstract void CleanUp();

        /// <summary>
        /// Hands this object back to its pool.
        /// </summary>
        public void Deactivate()
        {
            CleanUp();
            Pool.Recall(this);
        }
    }
}
