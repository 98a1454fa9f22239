/*
 * Shows one card attribute as an icon, a value and a name. OnInitGUI resolves the three child
 * widgets and must run before InitCtrl, which copies the data's icon and strings into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoCardAttribCtrl : MonoBehaviour
{
    #region PUBLIC_FUNC

    public void OnInitGUI()
    {
        m_ImageIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        m_TxtAttribVal = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        m_TxtAttribName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Attribute");
    }

    public void InitCtrl(UGCCardAttribData data)
    {
        RefIcon.SetSprite(m_ImageIcon, data.AttribIcon);
        m_TxtAttribVal.text = data.AttribVal;
        m_TxtAttribName.text = data.AttribName;
    }

    #endregion

    #region PRIVATE_VAR

    private Image m_ImageIcon;
    private Text  m_TxtAttribVal;
    private Text  m_TxtAttribName;

    #endregion
}
