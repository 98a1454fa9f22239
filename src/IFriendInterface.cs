/*
 * Friend service contract in which every method takes an Action<bool> callback: four list
 * requests, per-player actions keyed by an int id, OneKeyAcceptApply with no id, and
 * QueryUserByName keyed by a string.
 */
using System;

public interface IFriendInterface
{
    void QueryApplyList(Action<bool> callBack);
    void RequestBlackList(Action<bool> callBack);
    void RequestMyFriendList(Action<bool> callBack);
    void RequestRecommendList(Action<bool> callBack);

    void AcceptFriendApply(int id, Action<bool> callBack);
    void AddFriend(int id, Action<bool> callBack);
    void AddToBlackList(int id, Action<bool> callBack);
    void DeleteFriend(int id, Action<bool> callBack);
    void OneKeyAcceptApply(Action<bool> callBack);
    void QueryUserByName(string name, Action<bool> callBack);
    void RejectFriendApply(int id, Action<bool> callBack);
    void RemoveFromBlackList(int id, Action<bool> callBack);
    void DeleteFriendApply(int id, Action<bool> callBack);
}
