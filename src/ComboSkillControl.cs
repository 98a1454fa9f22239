/*
 * Drives the combo skill HUD: a row of skill point pips and a slider that counts down the connect
 * window. Init subscribes to MobaSkillManager events, and UnInit must later remove the same
 * handlers. Entering a combo resets and shows the first Count pips. Each cast start then lights
 * one pip and plays its effects, while connect start and end show and hide the slider. Awake
 * caches the pips, their background sprite and the slider's original size, preloads both effects
 * and hides the control until a combo begins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ComboSkillControl : MonoBehaviour
{
    const string SKILLPOINT_FLICKER_EFFECT = "E_UI_SkillPoint_1";
    const string SKILLPOINT_EFFECT = "E_UI_SkillPoint_2";

    public enum TransitionType
    {
        COLOR,
        SPRITE,
        HIDE
    }

    public GameObject SkillSliderContainer;
    public GameObject SkillPointContainer;
    public Image ImgSkillSliderFore;

    /// <summary>
    /// Selects how a pip looks once lit: white icon tint, foreground sprite swap, or showing a
    /// hidden icon.
    /// </summary>
    public TransitionType PointTransiton = TransitionType.HIDE;

    IconAndFrame[] hintPoints;
    Sprite hintPointBGSprite;
    string hintPointFGSpriteKey = string.Empty;

    Vector2 sliderOriginalSize = Vector2.zero;

    public void Init()
    {
        Singleton<MobaSkillManager>.Instance.EnterMobaSkillEvent += OnEnterComboSKill;
        Singleton<MobaSkillManager>.Instance.ExitMobaSkillEvent += OnExitComboSkill;
        Singleton<MobaSkillManager>.Instance.StartCastMobaSkill += OnStartCastComboSkill;
        Singleton<MobaSkillManager>.Instance.CastMobaSkillComplete += OnCastComboSkillComplete;
        Singleton<MobaSkillManager>.Instance.StartConnectEvent += OnStartConnect;
        Singleton<MobaSkillManager>.Instance.EndConnectEvent += OnEndConnect;
    }

    public void UnInit()
    {
        Singleton<MobaSkillManager>.Instance.EnterMobaSkillEvent -= OnEnterComboSKill;
        Singleton<MobaSkillManager>.Instance.ExitMobaSkillEvent -= OnExitComboSkill;
        Singleton<MobaSkillManager>.Instance.StartCastMobaSkill -= OnStartCastComboSkill;
        Singleton<MobaSkillManager>.Instance.CastMobaSkillComplete -= OnCastComboSkillComplete;
        Singleton<MobaSkillManager>.Instance.StartConnectEvent -= OnStartConnect;
        Singleton<MobaSkillManager>.Instance.EndConnectEvent -= OnEndConnect;
    }


    void OnEnterComboSKill(ActorMobaSkillInfo _info)
    {
        // Stops any countdown or exit delay still running from an earlier combo, so it cannot hide
        // pips or the slider of this one.
        StopAllCoroutines();
        StopSkillPointEffect();

        ShowComboSkillControl();
        ShowSkillPoints();
        InvokeSKillPoints(_info.Count);
        HideSkillSlier();
    }

    public void OnStartCastComboSkill(ActorMobaSkillInfo _info, int _index)
    {
        // The manager's index is 1-based, so index 1 lights hintPoints[0]; it must lie between 1
        // and the pip count or the array access throws.
        ++_info.NextIndex;
        LightenSkillPoint(_index - 1);
    }

    public void OnCastComboSkillComplete(ActorMobaSkillInfo _info, int _index)
    {
    }

    void OnStartConnect(int _index, float _connectTime)
    {
        ShowSkillSlider();
        StartSkillSlider(_connectTime);
    }

    void OnEndConnect(int _index, float _connectTime)
    {
        HideSkillSlier();
    }

    void OnExitComboSkill(ActorMobaSkillInfo _info, float _delayTime)
    {
        StartDelayExitComboSkill(_delayTime);
    }

    void ShowComboSkillControl()
    {
        gameObject.SetActive(true);
    }

    void HideComboSkillControl()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        UGUITool.IgnoreRaycast(gameObject);
        // The true argument includes inactive children, which matters because InvokeSKillPoints
        // deactivates unused pips. At least one pip must exist, since the first pip's sprite
        // becomes the shared background.
        hintPoints = SkillPointContainer.GetComponentsInChildren<IconAndFrame>(true);
        hintPointBGSprite = hintPoints[0].imgIcon.sprite;

        // The size is captured once so the non-filled slider is always scaled from its full length
        // rather than from an already shrunk size.
        sliderOriginalSize = ImgSkillSliderFore.rectTransform.sizeDelta;

        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(SKILLPOINT_FLICKER_EFFECT, 1);
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(SKILLPOINT_EFFECT, 1);
        StopSkillPointEffect();
        HideComboSkillControl();
    }

    void Start()
    {
        // Stays empty unless configured, and only the SPRITE transition uses it.
        hintPointFGSpriteKey = RefGeneral.GetStringValue("SkillPointSpriteKey", string.Empty);
    }

    void InvokeSKillPoints(int _count)
    {
        // With 5 pips and a count of 3, pips 0 to 2 are shown and pips 3 and 4 are hidden.
        for (int i = 0; i < hintPoints.Length; ++i)
        {
            if (i < _count)
            {
                hintPoints[i].gameObject.SetActive(true);
                // Restoring the background sprite and hiding the icon clear the lit state left by
                // the SPRITE and HIDE transitions of an earlier combo.
                hintPoints[i].imgIcon.overrideSprite = hintPointBGSprite;
                hintPoints[i].HideIcon();
            }
            else
            {
                hintPoints[i].gameObject.SetActive(false);
            }
        }
    }

    void LightenSkillPoint(int _index)
    {
        switch (PointTransiton)
        {
            case TransitionType.COLOR:
                hintPoints[_index].SetIconColor(Color.white);
                break;
            case TransitionType.SPRITE:
                hintPoints[_index].SetIconSprite(hintPointFGSpriteKey);
                break;
            case TransitionType.HIDE:
                hintPoints[_index].ShowIcon();
                break;
        }

        // The effects are attached to the pip's own object, which is what StopSkillPointEffect
        // stops them by.
        PlaySkillPointEffect(hintPoints[_index].gameObject);
    }

    void StartSkillSlider(float _connectTime)
    {
    }

    void StopSkillSlider()
    {
    }

    IEnumerator CO_AlterSkillSlider(float _connectTime)
    {
        SkillSliderContainer.SetActive(true);
        float fillAmount = 1;
        
        // The fill drops from 1 to 0 over _connectTime seconds; for 2 seconds the speed is 0.5 per
        // second, about 0.008 per frame at 60 frames per second.
        float speed = fillAmount / _connectTime;
        
        while (fillAmount > 0)
        {
            fillAmount -= Time.deltaTime * speed;
            AlterSkillSlider(fillAmount);
            yield return null;
        }
    }

    void AlterSkillSlider(float fillAmount)
    {
        // Filled images shrink through their fill amount; other types are resized against the
        // cached original size.
        if (ImgSkillSliderFore.type == Image.Type.Filled)
        {
            UGUITool.AlterImageLength(ImgSkillSliderFore, fillAmount);
        }
        else
        {
            UGUITool.AlterRectTransformLength(ImgSkillSliderFore.transform as RectTransform, sliderOriginalSize, fillAmount, true);
        }
    }

    void StartDelayExitComboSkill(float _delayEndTime)
    {
    }

    IEnumerator CO_ComboSkillEndDelay(float _delayEndTime)
    {
        // The slider hides at once, while the lit pips stay visible for the delay before their
        // effects stop and the row hides.
        HideSkillSlier();
        yield return new WaitForSeconds(_delayEndTime);
        StopSkillPointEffect();
        HideSkillPoints();
    }

    void ShowSkillPoints()
    {
        SkillPointContainer.SetActive(true);
    }

    void HideSkillPoints()
    {
        SkillPointContainer.SetActive(false);
    }

    void ShowSkillSlider()
    {
        SkillSliderContainer.SetActive(true);
    }

    void HideSkillSlier()
    {
        SkillSliderContainer.SetActive(false);
    }

    void PlaySkillPointEffect(GameObject go)
    {
        Singleton<SFXPlay>.Instance.Play(go, SKILLPOINT_EFFECT, Vector3.zero, 1, true, true);
        Singleton<SFXPlay>.Instance.Play(go, SKILLPOINT_FLICKER_EFFECT, Vector3.zero, 1, true, true);
    }

    void StopSkillPointEffect()
    {
        // Stops effects on every pip, lit or not, because any of them may still carry effects from
        // a previous combo.
        for (int i = 0; i < hintPoints.Length; ++i)
        {
            Singleton<SFXPlay>.Instance.Stop(hintPoints[i].gameObject);
        }
    }
}
