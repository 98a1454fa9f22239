/*
 * Action controller for turrets that adds nothing to ActorActionCtrl.
 */
using UnityEngine;

public class TurretActionCtrl : ActorActionCtrl
{
  
}
