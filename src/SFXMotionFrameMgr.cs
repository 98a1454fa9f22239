/// <summary>
/// Steps effects that move frame by frame, once each battle frame, and forgets them when a stage
/// ends. No effect of this build moves frame by frame, so there is nothing to step yet.
/// </summary>
public class SFXMotionFrameMgr
{
    public void Update()
    {
    }

    public void Clear()
    {
    }
}
