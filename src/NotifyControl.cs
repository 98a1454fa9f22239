/*
 * Floats a text notice upward at 50 units a second and, when colorChange is on, fades its alpha
 * from 1 to 0 over LifeTime. It then hands itself back to TipMgr under its style index. Init
 * resets the timer, so a recycled instance starts a fresh run.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyControl : MonoBehaviour
{
    public float LifeTime = 2f;
    public bool colorChange = true;

    private Text txtContent;
    private float timer;
    private RectTransform rect;
    private int styleIndex = 1;

    public void Init(string _content, int _styleIndex)
    {
        timer = 0f;
        styleIndex = _styleIndex;
        txtContent.text = _content;
    }

    void Awake()
    {
        txtContent = GetComponentInChildren<Text>();
        rect = transform as RectTransform;
    }

    void Update()
    {
        if (timer < LifeTime)
        {
            timer += Time.deltaTime;
            if (colorChange)
            {
                // Alpha falls linearly with elapsed time; with LifeTime 2, it is 0.75 after 0.5
                // seconds.
                txtContent.color = new Color(txtContent.color.r, txtContent.color.g, txtContent.color.b, (LifeTime - timer) / LifeTime);
            }

            rect.anchoredPosition3D += new Vector3(0, 50 * Time.deltaTime, 0);
        }
        else
        {
            OnLifeEnd();
        }
    }

    void OnLifeEnd()
    {
        if (colorChange)
        {
            // Alpha is restored to 1 before recycling, so the next use starts fully visible.
            txtContent.color = new Color(txtContent.color.r, txtContent.color.g, txtContent.color.b, 1);
        }
        TipMgr.RecycleNotify(this, styleIndex);
    }

}
