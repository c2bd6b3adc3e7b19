using UnityEngine;

/// <summary>
/// Deactivates the gem when its collect animation state ends.
/// </summary>
public class RubyCollectAnimation : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // This requires a RubyItem on the Animator's GameObject. Leaving the state this is
        // attached to deactivates the gem.
        animator.GetComponent<RubyItem>().Deactivate();
    }
}
