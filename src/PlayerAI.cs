/*
 * An actor AI for the player, with its trigger interval set to zero and a trigger handler that
 * does nothing. PlayerObj casts the owning actor to Player and caches it, retrying while the cast
 * gives null.
 */
using UnityEngine;

public class PlayerAI : ActorAI
{
    private Player playerCache = null;
    public Player PlayerObj
    {
        get
        {
            if (playerCache == null)
            {
                playerCache = Actor as Player;
            }
            return playerCache;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        TrrigerInterval = 0f;
    }
    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnAITrriger(float deltaTime)
    {
    }

}
