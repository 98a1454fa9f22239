namespace NetClient
{
    /// <summary>
    /// Why the waiting indicator opens or closes. 0 and 1 stay for a build request and a connect
    /// that take long.
    /// </summary>
    public enum EWaittingType
    {
        PING = 2,
        FIGHT_SESSION_RECONNECT,
        SDKSESSION,
        LOGINMGR,
        OPENWAITINGWIN,
        CLSODE
    }
}
