/// <summary>
/// Input handler that receives skill start, hit data, skill end and recording playback markers.
/// </summary>
public interface IAnimationEventHandler : ICatGameInputHandler
{
    void OnSkillStart(float _skillId);
    void OnSkillEvent(HitData _data);
    void OnSkillEnd();
    void StartRecordingPlay();
    void EndRecordingPlay();
}
