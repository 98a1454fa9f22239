/// <summary>
/// ViewFriend is pinned at 0, and the rest follow as 1 to 4.
/// </summary>
public enum FriendFunctionType
{
    ViewFriend = 0, 
    ViewApplication, 
    ViewBlack, 
    SearchFriend,
    Contacts
}
