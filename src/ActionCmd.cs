using UnityEngine;

/// <summary>
/// A command for an actor's action controller. The factories fill the fields each type reads:
/// actionId is a skill id, target and dest where to act, args the numbers a type needs. A command
/// with waitForFinish runs again every frame until its handler calls SetComplete.
/// </summary>
public class ActionCmd
{
    private const float DefaultMoveTime = 5f;

    public ActionType commandType;
    public int actionId;
    public Transform target;
    public Vector3 dest;
    public float[] args = new float[3];
    public string animationName;
    public bool waitForFinish;

    private bool complete;

    public ActionCmd(ActionType _type)
    {
        commandType = _type;
    }

    public bool IsComplete
    {
        get { return complete; }
    }

    public void SetComplete()
    {
        complete = true;
    }

    public static ActionCmd Stop()
    {
        return new ActionCmd(ActionType.Stop);
    }

    public static ActionCmd Stand()
    {
        return new ActionCmd(ActionType.Stand);
    }

    public static ActionCmd Show()
    {
        return new ActionCmd(ActionType.Show);
    }

    public static ActionCmd Victory()
    {
        return new ActionCmd(ActionType.Victory);
    }

    public static ActionCmd RunForward()
    {
        return new ActionCmd(ActionType.RunForward);
    }

    public static ActionCmd Play(string _animationName)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Play);
        cmd.animationName = _animationName;
        return cmd;
    }

    /// <summary>
    /// Turns to _direction, at once or at the actor's turning speed.
    /// </summary>
    public static ActionCmd FaceTo(Vector3 _direction, bool _immediately)
    {
        ActionCmd cmd = new ActionCmd(ActionType.FaceTo);
        cmd.dest = _direction;
        cmd.args[0] = _immediately ? 1f : 0f;
        return cmd;
    }

    /// <summary>
    /// Attacks _target with skill _skillId; 0 is the normal attack combo.
    /// </summary>
    public static ActionCmd Attack(Actor _target, int _skillId = 0)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Attack);
        cmd.actionId = _skillId;
        if (_target != null)
        {
            cmd.target = _target.transform;
            cmd.dest = _target.Position;
        }
        return cmd;
    }

    public static ActionCmd Attack(Vector3 _dest, int _skillId)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Attack);
        cmd.actionId = _skillId;
        cmd.dest = _dest;
        return cmd;
    }

    public static ActionCmd AuToAttack(Vector3 _direction, int _skillId)
    {
        ActionCmd cmd = new ActionCmd(ActionType.AuToAttack);
        cmd.actionId = _skillId;
        cmd.dest = _direction;
        return cmd;
    }

    public static ActionCmd GainSkill(Actor _target, int _skillId)
    {
        ActionCmd cmd = Attack(_target, _skillId);
        cmd.commandType = ActionType.GainSkill;
        return cmd;
    }

    public static ActionCmd FlashSkill(Vector3 _dest, int _skillId)
    {
        ActionCmd cmd = new ActionCmd(ActionType.FlashSkill);
        cmd.actionId = _skillId;
        cmd.dest = _dest;
        return cmd;
    }

    public static ActionCmd Roll(Vector3 _direction, float _distance)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Roll);
        cmd.dest = _direction;
        cmd.args[0] = _distance;
        return cmd;
    }

    /// <summary>
    /// Path-finds toward _target, stopping _distance from it.
    /// </summary>
    public static ActionCmd TrackingTarget(Transform _target, float _distance)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Tracking);
        cmd.target = _target;
        cmd.dest = _target.position;
        cmd.args[0] = _distance;
        return cmd;
    }

    public static ActionCmd MoveTo(Transform _target, float _distance)
    {
        return TrackingTarget(_target, _distance);
    }

    public static ActionCmd TrackingPosition(Vector3 _dest)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Tracking);
        cmd.dest = _dest;
        return cmd;
    }

    /// <summary>
    /// Path-finds to _dest and stands once within _distance of it, or when the move time is up.
    /// </summary>
    public static ActionCmd TrackingPositionStand(Vector3 _dest, float _distance)
    {
        ActionCmd cmd = new ActionCmd(ActionType.TrackingStand);
        cmd.dest = _dest;
        cmd.args[0] = _distance;
        cmd.args[2] = DefaultMoveTime;
        return cmd;
    }

    /// <summary>
    /// Moves toward _dest until within _distance of it, or until _farDistance from the target.
    /// </summary>
    public static ActionCmd FarmFrom(Vector3 _dest, float _distance, float _farDistance)
    {
        ActionCmd cmd = new ActionCmd(ActionType.Farfrom);
        cmd.dest = _dest;
        cmd.args[0] = _distance;
        cmd.args[1] = _farDistance;
        cmd.args[2] = DefaultMoveTime;
        return cmd;
    }
}
