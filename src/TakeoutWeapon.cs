/*
 * When the animator state exits, this calls WeaponTakeout on the animated object's Interaction
 * component.
 */
using UnityEngine;

public class TakeoutWeapon : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Interaction>().WeaponTakeout();
    }
}
