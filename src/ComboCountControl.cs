/*
 * Shows the combo count and a rank badge, hiding both when the count falls back to zero. Awake
 * reads the stage thresholds once. OnComboCountChange compares each new count with lastCount to
 * pick show, hide or update, then stores a rank and a badge sprite key and fires an Animator
 * trigger. The UIAnimationControl process event later calls SetCCEvaluate, which reads the stored
 * key to update the badge. The end event calls OnHideCCEnd, which deactivates the display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboCountControl : MonoBehaviour
{
    public GameObject goTextContainer;
    public Text txtComboCount;
    public Image imgCCEvaluate;
    private Animator animator;
    private UIAnimationControl comboCountUIA;

    private int CCMaxStage;
    /// <summary>
    /// Holds the start count of each stage, ascending by stage; the rank and sprite lookups return
    /// at the first threshold above the count.
    /// </summary>
    private int[] CCStage;

    private int lastCount;
    private CCEvaluateType lastCCEvaluateType = CCEvaluateType.None;
    private string ccEvaluateSpriteKey = string.Empty;


    void Awake()
    {
        CCMaxStage = RefGeneral.GetIntValue("comboCountMaxStage", 0);
        CCStage = new int[CCMaxStage];
        for (int i = 0; i < CCStage.Length; ++i)
        {
            // Slot i holds the start count of stage i + 1, so slot 0 is the count at which the
            // first badge appears.
            CCStage[i] = RefComboCount.GetRefData(i + 1).stageStartCount;
        }

        animator = GetComponent<Animator>();
        comboCountUIA = GetComponent<UIAnimationControl>();

        comboCountUIA.AnimationProcessEvent += SetCCText;
        comboCountUIA.AnimationProcessEvent += SetCCEvaluate;
        comboCountUIA.AnimationEndEvent += OnHideCCEnd;
    }

    void Start()
    {
        goTextContainer.SetActive(false);
        imgCCEvaluate.gameObject.SetActive(false);

        OnStart();
    }

    void OnDestroy()
    {
        // Removes the handlers so the animation component keeps no delegates to this destroyed
        // component.
        comboCountUIA.AnimationProcessEvent -= SetCCText;
        comboCountUIA.AnimationProcessEvent -= SetCCEvaluate;
        comboCountUIA.AnimationEndEvent -= OnHideCCEnd;
    }

    void OnStart()
    {

    }

    void OnComboCountChange(int _count)
    {
        // A 0-to-nonzero change reactivates the hidden text and badge before animating; a
        // nonzero-to-0 change only triggers Hide, and OnHideCCEnd deactivates the objects once
        // that animation ends.
        if (lastCount == 0 && _count != 0)
        {
            goTextContainer.SetActive(true);
            imgCCEvaluate.gameObject.SetActive(true);

            CCEvaluateType type = CalCCEvaluateType(_count);
            ccEvaluateSpriteKey = GetCCEvaluateSpriteKey(_count);

            PlayCCAnimation(type);
        }
        else if (lastCount != 0 && _count == 0)
        {
            animator.SetTrigger("Hide");
        }
        else
        {
            CCEvaluateType type = CalCCEvaluateType(_count);
            ccEvaluateSpriteKey = GetCCEvaluateSpriteKey(_count);
            PlayCCAnimation(type);
        }

        lastCount = _count;
    }

    void PlayCCAnimation(CCEvaluateType _type)
    {
        string stage = _type == CCEvaluateType.None ? "Normal" : _type.ToString();
        // A repeated rank plays the Variation clip and a new rank plays Appear, so with rank R a
        // first hit fires "RAppear" and later hits fire "RVariation".
        string variation = lastCCEvaluateType == _type ? "Variation" : "Appear";
        animator.SetTrigger(stage + variation);
        lastCCEvaluateType = _type;
    }

    /// <summary>
    /// With thresholds [10, 20, 30], count 5 gives an empty key, 15 gives row 1's key and 35 falls
    /// through to row CCMaxStage.
    /// </summary>
    string GetCCEvaluateSpriteKey(int _count)
    {
        for (int i = 0; i < CCStage.Length; ++i)
        {
            if (_count < CCStage[0])
            {
                return string.Empty;
            }
            if (_count < CCStage[i])
            {
                return RefComboCount.GetRefData(i).stageSpriteKey;
            }
        }
        return RefComboCount.GetRefData(CCMaxStage).stageSpriteKey;
    }

    /// <summary>
    /// With thresholds [10, 20, 30], count 5 gives rank 1, 15 gives rank 2, and any count of 30 or
    /// more gives Smokin.
    /// </summary>
    CCEvaluateType CalCCEvaluateType(int _count)
    {
        for (int i = 0; i < CCStage.Length; ++i)
        {
            if (_count < CCStage[i])
            {
                return (CCEvaluateType)(i + 1);
            }
        }
        return CCEvaluateType.Smokin;
    }

    void OnHideCCEnd()
    {
        goTextContainer.gameObject.SetActive(false);
        imgCCEvaluate.gameObject.SetActive(false);
    }

    void SetCCText()
    {
    }

    void SetComboCountText(int _count)
    {
        txtComboCount.text = string.Empty;
        string numberChar = _count.ToString();
        for (int i = 0; i < numberChar.Length; ++i)
        {
            // Each digit is mapped to a glyph code in the art font, so 42 becomes the glyphs for
            // ComboCount_4 and ComboCount_2, followed by the logo glyph.
            char name = (char)RefArtFont.GetIndex("ComboCount_" + numberChar[i]);
            txtComboCount.text += name.ToString();
        }
        txtComboCount.text += ((char)RefArtFont.GetIndex("ComboCount_logo")).ToString();
    }

    void SetCCEvaluate()
    {
        // An empty key means the count is below the first threshold, so the badge stays hidden.
        if (!string.IsNullOrEmpty(ccEvaluateSpriteKey))
        {
            imgCCEvaluate.gameObject.SetActive(true);
            RefIcon.SetSprite(imgCCEvaluate, ccEvaluateSpriteKey);
        }
        else
        {
            imgCCEvaluate.gameObject.SetActive(false);
        }
    }
}
