/*
 * Empty transition type for attacked-deal states, adding nothing to AnimatorStateTransition.
 */
using UnityEngine;

public class AttackedDealStateTransition : AnimatorStateTransition
{
}
