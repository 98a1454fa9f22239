/// <summary>
/// Invitee room actions: edit the team, set the ready state, or exit the room.
/// </summary>
public interface IBIInviteeInterface
{
    void EditTeam(); //编辑队伍
    void SetPrepareState( bool _ready );
    void ExitRoom();
}
