using System;

/// <summary>
/// Base of a window's business object. It follows the logic session: each time the session is
/// built again after a drop, OnAfterReconnected runs and OnReconnected is raised, until Dispose.
/// </summary>
public abstract class CatBizBase : IDisposable
{
    /// <summary>
    /// Raised after the biz has refreshed itself on a reconnect.
    /// </summary>
    public event Action OnReconnected;

    private bool disposed = false;

    protected CatBizBase()
    {
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(AfterSessionBuilt);
    }

    private void AfterSessionBuilt()
    {
        OnAfterReconnected();
    }

    /// <summary>
    /// Overrides request their data again and must call this base, which raises OnReconnected.
    /// </summary>
    protected virtual void OnAfterReconnected()
    {
        if (OnReconnected != null)
        {
            OnReconnected();
        }
    }

    /// <summary>
    /// Stops following the session and releases the biz; a second call does nothing.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(AfterSessionBuilt);
        OnReconnected = null;
        OnDispose();
    }

    protected virtual void OnDispose()
    {
    }
}

/// <summary>
/// A business object with no data of its own, for windows that need none.
/// </summary>
public class BaseBiz : CatBizBase
{
}
