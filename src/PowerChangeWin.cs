/*
 * Shows a floating combat-power change. While the window is open it subscribes to
 * GameMessage.CombatPowerChangeEvent. Each event places Go_Power, stores the before and after
 * values, picks the up or down arrow, destroys any flying effect left from the last run and
 * restarts Co_ChangeCombatPower. The coroutine plays a sound and counts the figure from before to
 * after over one second. It can then fly an effect to the MainWin head icon and play one there,
 * and finally hides the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PowerChangeWin : UIBaseWindow
{
    private GameObject Go_Power;
    private Image Img_ArrowUp;
    private Image Img_ArrowDown;
    private Text Txt_Num;
    private int beforeValue;
    private int afterValue;
    private Vector3 defaultPos;
    private GameObject moveEffect;
    private bool isShowEffect = true;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_Power = transform.Find("Go_Power").gameObject;
        Txt_Num = UGUITool.GetChildControl<Text>(Go_Power, "Txt_Num");
        Img_ArrowUp = UGUITool.GetChildControl<Image>(Go_Power, "Img_ArrowUp");
        Img_ArrowDown = UGUITool.GetChildControl<Image>(Go_Power, "Img_Arrow");
        defaultPos= new Vector3(Go_Power.transform.localPosition.x, Go_Power.transform.localPosition.y,0);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        GameMessage.CombatPowerChangeEvent += OnCombatPowerChange;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        GameMessage.CombatPowerChangeEvent -= OnCombatPowerChange;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    private void OnCombatPowerChange(int _before, int _after, bool _isShowEffect,Vector3 _pos)
    {
        // Vector3.zero means "use the default spot", so the panel cannot be sent to the world
        // origin. Any other value is a world position, while the default is a local one.
        if(_pos==Vector3.zero)
        {
            Go_Power.transform.localPosition = defaultPos;
        }
        else
        {
            Go_Power.transform.position = _pos;
        }
        beforeValue = _before;
        afterValue = _after;
        isShowEffect = _isShowEffect;
        // An unchanged value shows the down arrow, since only a strict rise picks the up arrow.
        if (_after > _before)
        {    
            Img_ArrowUp.gameObject.SetActive(true);
            Img_ArrowDown.gameObject.SetActive(false);
        }
        else
        {
            Img_ArrowDown.gameObject.SetActive(true);
            Img_ArrowUp.gameObject.SetActive(false);
        }

        if (moveEffect != null)
        {
            moveEffect.Destroy();
        }

        // The coroutine is restarted by name, so a new event during a count starts it over with
        // the new values.
        StopCoroutine("Co_ChangeCombatPower");
        StartCoroutine("Co_ChangeCombatPower");
    }

    private IEnumerator Co_ChangeCombatPower()
    {
        float time = 1;
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/E_UI_Power");
        // The panel is switched off and on so it goes through a fresh disable and enable even when
        // it is already showing.
        Go_Power.SetActive(false);
        Go_Power.SetActive(true);
        Txt_Num.text = beforeValue.ToString();
        yield return new WaitForSeconds(0.5f);
        if(isShowEffect)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Power, "E_TeamPower_1", 1, true, winInfo.windowType, 0);
        }
        while (time > 0)
        {
            time -= Time.deltaTime;
            // With time falling from 1 to 0, the text moves from before to after. For example,
            // before 1000, after 1200 and time 0.25 show (int)1150. The final frame, with time at
            // 0 or below, clamps to exactly after.
            Txt_Num.text = ((int)(Mathf.Lerp(afterValue, beforeValue, time))).ToString();
            yield return null;
        }
        Img_ArrowUp.gameObject.SetActive(false);
        Img_ArrowDown.gameObject.SetActive(false);
        if (isShowEffect)
        {
            time = 1f;
            moveEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Power, "E_TeamPower_2", 1, true, winInfo.windowType, 0);
            // This needs MainWin's head icon to exist at this path under UIRootTwoD whenever the
            // effect is shown.
            GameObject goHeadIcon = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/MainWin/Go_TeamInfo/Btn_HeadIcon/Img_HeadIconMask/Img_HeadIcon").gameObject;
            while (time >= 0)
            {
                time -= Time.deltaTime;
                // The weight falls from 1 to 0, so the effect moves from the panel to the head
                // icon.
                // An effect the build lacks is not played; the count still waits out its flight.
                if (moveEffect != null)
                {
                    moveEffect.transform.position = Vector3.Lerp(goHeadIcon.transform.position, Go_Power.transform.position, time);
                }
                yield return null;
            }
            GameObject headEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(goHeadIcon, "E_TeamPower_3", 1f, true, winInfo.windowType, 0);
            if (moveEffect != null)
            {
                moveEffect.Destroy();
            }
            // The head effect stays 1.5 s before being hidden. The plain branch waits 1 s so the
            // final number stays readable before the panel hides.
            yield return new WaitForSeconds(1.5f);
            if (headEffect != null)
            {
                headEffect.SetActive(false);
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }
        Go_Power.SetActive(false);
    }
}
