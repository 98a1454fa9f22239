/*
 * Shows general tips that arrive through GameMessage.GeneralTipEvent. Incoming text goes into a
 * bounded pending queue. Update takes at most one message per interval and animates it in from the
 * start point. At most three tips are visible; when a fourth arrives, the oldest is recycled. The
 * event subscription and every live tip are released on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipsMessageWin : UIBaseWindow
{
    private const int MAX_TIPS_COUNT = 3;          

    /// <summary>
    /// Read from config. When the pending queue is full, the oldest waiting message is dropped to
    /// make room.
    /// </summary>
    private int messageCapacity;
    AnimationLayout layout;
    private RectTransform layoutRectT;

    /// <summary>
    /// Visible tips in arrival order; the head is the oldest.
    /// </summary>
    private Queue<TipControl> tipControlQueue = new Queue<TipControl>();
    private Queue<string> tipQueue = new Queue<string>();

    private Transform startSign;
    private Transform endSign;
    private Transform tipPool;

    /// <summary>
    /// Counts up toward 0.6 seconds between tips. Starting at 0.5 lets the first tip appear after
    /// about 0.1 seconds.
    /// </summary>
    private float timer = 0.5f;
    /// <summary>
    /// After a tip shows, this counts down 0.6 seconds. When it expires, timer jumps to 0.4, so the
    /// next tip after a quiet spell appears after about 0.2 seconds instead of 0.6.
    /// </summary>
    private float resetTimer;   

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        layout = UGUITool.GetChildControl<AnimationLayout>(gameObject, "AnimationLayout");
        layoutRectT = (RectTransform)layout.transform;

        startSign = transform.Find("StartPoint");
        endSign = transform.Find("EndPoint");
        tipPool = transform.Find("TipsPool");

        messageCapacity = RefGeneral.GetIntValue("TipsmessageCapacity");
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        GameMessage.GeneralTipEvent += AddOneTip;

        timer = 0.5f;
        resetTimer = 0.6f; 
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        GameMessage.GeneralTipEvent -= AddOneTip;

        while (tipControlQueue.Count > 0)
        {
            TipControl _tip = tipControlQueue.Dequeue();
            _tip.Recycle();
        }

        tipQueue.Clear();

        base.OnPreClose();
    }

    private void AddOneTip(string _content)
    {
        if (tipQueue.Count >= messageCapacity)
        {
            tipQueue.Dequeue();
        }

        tipQueue.Enqueue(_content);
    }


    protected override void Update()
    {
        base.Update();


        // 处理tips移除的内容
        if (resetTimer > 0)
        {
            resetTimer -= Time.deltaTime;
            if (resetTimer < 0)
            {
                timer = 0.4f;
            }
        }

        // The interval timer only advances while messages are waiting.
        if (tipQueue.Count < 1)
        {
            return;
        }

        if (timer < 0.6f)
        {
            timer += Time.deltaTime;

            if (timer > 0.6f)
            {
                ShowOneTip(tipQueue.Dequeue());
                resetTimer = 0.6f;
                timer = 0;
            }
        }
    }

    private void ShowOneTip(string _content)
    {
        Vector3 endPos = Vector3.zero;
        // The target is the end marker raised by GridSize.y scaled by 0.01 in world space.
        endPos = endSign.position + new Vector3(0, layout.GridSize.y * 0.01f, 0);

        // Keeps the visible count at MAX_TIPS_COUNT by recycling the oldest tip before adding a
        // new one.
        if (tipControlQueue.Count >= MAX_TIPS_COUNT)
        {
            TipControl _moveOutTip = tipControlQueue.Dequeue();
            _moveOutTip.Recycle();
        }

        TipControl _tip = TipMgr.RequireTipControl();
        _tip.Init(_content, OnTipRecycle);

        tipControlQueue.Enqueue(_tip);


        _tip.transform.SetParent(tipPool);
        RectTransform _tRect = _tip.transform as RectTransform;
        _tRect.sizeDelta = (Vector2)layout.GridSize;

        _tip.transform.position = startSign.transform.position;

        // The tip springs toward endPos over 0.2 seconds. It is handed to the layout 0.15 seconds
        // later by Co_Delay.
        SpringPosition.Begin(_tip.gameObject, endPos, 0.2f);

        StartCoroutine(Co_Delay(_tip.transform));
    }


    /// <summary>
    /// Called back by a tip when it recycles. It removes the head entry on the basis of FIFO order
    /// and does nothing when the queue is empty.
    /// </summary>
    private void OnTipRecycle()
    {
        if (tipControlQueue.Count > 0)
        {
            tipControlQueue.Dequeue();
        }
    }

    IEnumerator Co_Delay(Transform _transfom)
    {
        yield return new WaitForSeconds(0.15f);
        layout.AddChild(_transfom);
    }
}
