/*
 * Async battle manager that adds nothing to BaseBattleManager; its constructor only calls the base
 * one.
 */
using UniRx;
using UnityEngine;

public class AsyncBattleManager : BaseBattleManager
{
    public AsyncBattleManager() : base()
    {

    }     
}
