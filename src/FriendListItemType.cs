/// <summary>
/// Friend list row kinds: FriendNormal is pinned at zero, and the others follow up to four.
/// </summary>
public enum FriendListItemType
{
    FriendNormal = 0,
    FriendEdit,
    FriendApplyOper,
    BlackListOper,
    SearchListOper
}
