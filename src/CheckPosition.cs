/*
 * Holds two conditions. One passes when the actor has arrived within Cnd_Range of a fixed
 * Cnd_Position, 0.25 by default. The other passes at most once per Cnd_Interval seconds, and on
 * each pass stores a new random patrol point around the actor in AI.Patrol.
 */
using UnityEngine;
[System.Serializable]
public class AICondition_CheckPosition : AIConditionNode
{

    [SerializeField]
    public float Cnd_Range;

    [SerializeField]
    public Vector3 Cnd_Position;


    public AICondition_CheckPosition(Vector3 _position, float _range = 0.25f) : base("AICondition_CheckPosition")
    {
        Cnd_Position = _position;
        Cnd_Range = _range;
    }

    public AICondition_CheckPosition() : this(Vector3.zero, 0.25f)
    {
    }

    protected override bool DoCheckCondition()
    {
        return ActorObj.IsArrivePosition(Cnd_Position, Cnd_Range);
    }
}

[System.Serializable]
public class AICondition_CheckInterval : AIConditionNode
{
    [SerializeField]
    public float Cnd_Interval;//最小间隔时间
    /// <summary>
    /// Not serialized; it starts at 0 through Reset, so the first check passes once Time.time
    /// reaches Cnd_Interval.
    /// </summary>
    [System.NonSerialized]
    public float lastTime;
    [SerializeField]
    public int Radius;
    public AICondition_CheckInterval(float _interval, int _radius) : base("AICondition_CheckInterval")
    {
        Cnd_Interval = _interval;
        Radius = _radius;
        Reset();
    }

    public AICondition_CheckInterval() : this(0.0f, 0)
    {
    }

    public override void Reset()
    {
        lastTime = 0.0f;
    }


    protected override bool DoCheckCondition()
    {
        float curTime = Time.time;
        // With Cnd_Interval 3 and lastTime 10, checks before time 13 fail; the first check at or
        // after 13 passes and records its time.
        if (curTime - lastTime >= Cnd_Interval)
        {
            lastTime = curTime;
            //造个新目的地
            Vector2 tem =Random.insideUnitCircle* Radius ;
            // The disc is laid on the horizontal plane, so the patrol point keeps the actor's
            // current height.
            ActorObj.AI.Patrol = new Vector3(ActorData.Position.x + tem.x,ActorData.Position.y, ActorData.Position.z + tem.y);

            return true;
        }
        return false;
    }
}
