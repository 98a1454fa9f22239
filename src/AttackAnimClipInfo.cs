/*
 * Unity asset pairing a model name with one serializable AttackedAnimInfo whose named float fields
 * are stored and edited along with it.
 */
using UnityEngine;


public class AttackAnimClipInfo : ScriptableObject {

    public string ModelName;
    public AttackedAnimInfo AttAnimInfo = new AttackedAnimInfo();
}
[System.Serializable]
public class AttackedAnimInfo
{
    public float StandUp_20, AttackedDown_21, AttackedFly_22, KnockJuggle_1, KnockJuggle_2, KnockJuggle_3, Lie_30, LieHurt_1, LieHurt_2, Hurt_2, AttackedBack_24;

}
