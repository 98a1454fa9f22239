using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the floating tips: it shows its text for LifeTime seconds, then goes back to the
/// tip pool and tells its owner. Recycle, called by the owner, returns it at once without telling.
/// </summary>
public class TipControl : MonoBehaviour
{
    public float LifeTime = 2f;

    private Text txtContent;
    private float timer;
    private Action onLifeEnd;

    void Awake()
    {
        txtContent = GetComponentInChildren<Text>();
    }

    /// <summary>
    /// Starts a full lifetime with this text; _onLifeEnd runs when it runs out.
    /// </summary>
    public void Init(string _content, Action _onLifeEnd)
    {
        timer = 0f;
        onLifeEnd = _onLifeEnd;
        txtContent.text = _content;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= LifeTime)
        {
            Action callback = onLifeEnd;
            Recycle();
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void Recycle()
    {
        onLifeEnd = null;
        TipMgr.Recycle(this);
    }
}
