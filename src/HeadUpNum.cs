/*
 * Shows one floating combat number at a world position. Init converts the position to UI space and
 * adds a random jitter, builds the text from art-font glyph characters unless the label is Prop,
 * and plays either the crit or the normal animation. The text is a sequence of single characters
 * whose codes come from RefArtFont.GetIndex. These are an optional DoT-type icon (buff overload
 * only), an optional logo, then one glyph per digit keyed by a type prefix plus the digit.
 * OnFinish and OnDestroy both hand the widget back to HeadUpNumMgr.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HeadUpNum : MonoBehaviour
{
    public Text text;
    /// <summary>
    /// Jitter range in UI units: x spreads from -x to +x, and y only moves upward, from 0 to y.
    /// </summary>
    public Vector2 randomArea;
    public UIBloodAnimation animationCtrl;
    
    /// <summary>
    /// Shared builder, cleared at the start of each SetTextContent call.
    /// </summary>
    private StringBuilder content = new StringBuilder();

    protected void OnDestroy()
    {
        HeadUpNumMgr.Recycle(this);
    }

    /// <summary>
    /// Overload that also takes a buff id, so a DoT number can be prefixed with its DoT type's icon
    /// glyph.
    /// </summary>
    public void Init(int _value, Vector3 _postion,int _buffId,LabelType _type)
    {
        //Show 3D
        transform.position = UI3DWidgetManager.WorldToUgui(_postion, null);

        //Show 2D
        Vector3 _random = new Vector3(Random.Range(-randomArea.x, randomArea.x), Random.Range(0, randomArea.y), 0);
        // Applies the jitter in local space after the world-to-UI conversion and forces z to 0.
        transform.localPosition = new Vector3(transform.localPosition.x + _random.x,transform.localPosition.y + _random.y, 0);
        
        // Prop labels leave the Text as it is and only play the animation.
        if(_type != LabelType.Prop)
            SetTextContent(text, _value, _buffId, _type);
        // Only the two crit types use the crit animation.
        bool isCrit = _type == LabelType.FriendCrit || _type == LabelType.EnemyCrit;
        animationCtrl.PlayAnimation(isCrit);
    }
    public void Init(int _value, Vector3 _postion, LabelType _type)
    {
        //Show 3D
        transform.position = UI3DWidgetManager.WorldToUgui(_postion, null);

        //Show 2D
        Vector3 _random = new Vector3(Random.Range(-randomArea.x, randomArea.x), Random.Range(0, randomArea.y), 0);
        transform.localPosition = new Vector3(transform.localPosition.x + _random.x, transform.localPosition.y + _random.y, 0);

        if (_type != LabelType.Prop)
            SetTextContent(text, _value, _type);
        bool isCrit = _type == LabelType.FriendCrit || _type == LabelType.EnemyCrit;
        animationCtrl.PlayAnimation(isCrit);
    }

    public void OnFinish()
    {
        HeadUpNumMgr.Recycle(this);
    }

    /// <summary>
    /// Chooses the art-font glyph family for digits. Types not listed return an empty prefix, so a
    /// digit key is just the bare digit.
    /// </summary>
    private string GetPrefix(LabelType _type)
    {
        string prefix = string.Empty;

        switch(_type)
        {
            case LabelType.FriendHurt:
                prefix = "friendhurt_";
                break;
            case LabelType.EnemyHurt:
                prefix = "enemyhurt_";
                break;
            case LabelType.FriendHeal:
                prefix = "friendheal_";
                break;
            case LabelType.EnemyHeal:
                prefix = "enemyheal_";
                break;
            case LabelType.FriendCrit:
                prefix = "friendcrit_";
                break;
            case LabelType.EnemyCrit:
                prefix = "enemycrit_";
                break;
            case LabelType.FriendAmplify:
                prefix = "friendamplify_";
                break;
            case LabelType.EnemyAmplify:
                prefix = "enemyamplify_";
                break;
            case LabelType.FriendParry:
                prefix = "friendparry_";
                break;
            case LabelType.EnemyParry:
                prefix = "enemyparry_";
                break;
            case LabelType.Skill:
                prefix = "skill_";
                break;
            case LabelType.Dodge:
                prefix = "dodge_";
                break;
            case LabelType.Immune:
                prefix = "immune_";
                break;
            //暂时规划成一样的，因为数值要区别，所以分开
            case LabelType.EnemyResist:
                prefix = "enemyhurt_";
                break;
            //暂时规划成一样的，因为数值要区别，所以分开
            case LabelType.FriendResist:
                prefix = "friendhurt_";
                break;
        }
        return prefix;
    }

    /// <summary>
    /// Returns the key of a leading logo glyph. Hurt types, the amplify types and any unlisted type
    /// return empty, so no logo glyph is added. Both resist types map to "friendresist_logo".
    /// </summary>
    private string GetLogoID(LabelType _type)
    {
        string prefix = string.Empty;
        switch (_type)
        {
            case LabelType.FriendHurt:
                break;
            case LabelType.EnemyHurt:
                break;
            case LabelType.FriendHeal:
                prefix = "friendheal_logo";
                break;
            case LabelType.EnemyHeal:
                prefix = "enemyheal_logo";
                break;
            case LabelType.FriendCrit:
                prefix = "friendcrit_logo";
                break;
            case LabelType.EnemyCrit:
                prefix = "enemycrit_logo";
                break;
            case LabelType.FriendParry:
                prefix = "friendparry_logo";
                break;
            case LabelType.EnemyParry:
                prefix = "enemyparry_logo";
                break;
            case LabelType.Skill:
                prefix = "skill_logo";
                break;
            case LabelType.Dodge:
                prefix = "dodge_logo";
                break;
            case LabelType.Immune:
                prefix = "immune_logo";
                break;
            case LabelType.FriendResist:
                prefix = "friendresist_logo";
                break;
            case LabelType.EnemyResist:
                prefix = "friendresist_logo";
                break;
        }
        return prefix;
    }

    /// <summary>
    /// Scale applied to the text's parent, taken from DungeonDefine. Unlisted types fall back to
    /// BloodSize.
    /// </summary>
    private float GetSizeRatio(LabelType _type)
    {
        switch (_type)
        {
            case LabelType.FriendHurt:
                return DungeonDefine.Instance.BloodSize;
            case LabelType.FriendHeal:
                return DungeonDefine.Instance.AddBloodSize;
            case LabelType.FriendCrit:
                return DungeonDefine.Instance.PlayerCritSize;
            case LabelType.EnemyCrit:
                return DungeonDefine.Instance.MobCritSize;
            case LabelType.Skill:
                return DungeonDefine.Instance.BloodSize;
            case LabelType.EnemyHurt:
                return DungeonDefine.Instance.EnemyBloodSize;
            default:
                return DungeonDefine.Instance.BloodSize;
        }
    }

    private void SetTextContent(Text _text, int _value, int _buffId, LabelType _type)
    {
        // Empties the reused builder before composing new text.
        content.Remove(0, content.Length);
        // Only the magnitude is shown; the sign is dropped. For example, EnemyCrit with -125
        // yields the "enemycrit_logo" glyph, then the "enemycrit_1", "enemycrit_2" and
        // "enemycrit_5" glyphs.
        string _str_int = Mathf.Abs(_value).ToString();
        string _prefix = GetPrefix(_type);
        string _logoID = GetLogoID(_type);
        string _dotIconId = string.Empty;
        // For a valid DoT buff id, the icon comes from the DoT's type record rather than from the
        // buff itself.
        if (RefDotInfo.IsValidDot(_buffId))
        {
            var _refDotInfo = RefDotInfo.GetRefData(_buffId);
            var _refDotType = RefDotType.GetRefdata(_refDotInfo.Type);
            _dotIconId = _refDotType.IconId;
        }

        float _ratio = GetSizeRatio(_type);
        // Scales the Text's parent transform, so the Text must have a parent. The z scale stays 1.
        _text.transform.parent.localScale = new Vector3(_ratio, _ratio, 1f);
        if (!string.IsNullOrEmpty(_dotIconId))
        {
            char _dotChar;
            // Each glyph key is resolved to an index in the art font, and that index is used
            // directly as the character code.
            _dotChar = (char)RefArtFont.GetIndex(_dotIconId);
            content.Append(_dotChar);
        }

        if (!string.IsNullOrEmpty(_logoID))
        {
            char _logoChar;
            _logoChar = (char)RefArtFont.GetIndex(_logoID);
            content.Append(_logoChar);
        }

        for (int i=0;i<_str_int.Length;i++)
        {
            char _char;
            _char = (char)RefArtFont.GetIndex(_prefix + _str_int[i]);
            content.Append(_char);
        }

        _text.text = content.ToString();
    }

    /// <summary>
    /// Same composition as the buff overload but without the DoT icon step.
    /// </summary>
    private void SetTextContent(Text _text, int _value, LabelType _type)
    {
        content.Remove(0, content.Length);
        string _str_int = Mathf.Abs(_value).ToString();
        string _prefix = GetPrefix(_type);
        string _logoID = GetLogoID(_type);


        float _ratio = GetSizeRatio(_type);
        _text.transform.parent.localScale = new Vector3(_ratio, _ratio, 1f);
 
        if (!string.IsNullOrEmpty(_logoID))
        {
            char _logoChar;
            _logoChar = (char)RefArtFont.GetIndex(_logoID);
            content.Append(_logoChar);
        }

        for (int i = 0; i < _str_int.Length; i++)
        {
            char _char;
            _char = (char)RefArtFont.GetIndex(_prefix + _str_int[i]);
            content.Append(_char);
        }

        _text.text = content.ToString();
    }
}
