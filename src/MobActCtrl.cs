/*
 * An action controller for mobs that adds nothing to ActorActionCtrl.
 */
using UnityEngine;

public class MobActCtrl : ActorActionCtrl
{

}
