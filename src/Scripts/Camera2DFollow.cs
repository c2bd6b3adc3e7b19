using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Moves its object after the Target once following, keeping the Target where it was first placed in view.
    /// </summary>
    public class Camera2DFollow : RGMonoBehaviour
    {
        public Transform Target;

        [SerializeField] private float damping = 5f;

        private Vector3 offset;
        private bool isFollowing;

        /// <summary>
        /// Remembers where the camera stands from the target's start.
        /// </summary>
        public void SetInitialPosition(Vector3 position)
        {
            offset = transform.position - position;
            isFollowing = false;
        }

        public void StartFollowing()
        {
            isFollowing = true;
        }

        private void LateUpdate()
        {
            if (!isFollowing || Target == null)
            {
                return;
            }
            Vector3 goal = Target.position + offset;
            goal.z = transform.position.z;
            transform.position = Vector3.Lerp(transform.position, goal, Mathf.Min(1f, damping * Time.deltaTime));
        }
    }
}
