/*
 * Holds the UI parts of one chat row. The constructor finds each child control by a fixed path
 * under the row's root and keeps the references, so callers can fill in the level, time, icon,
 * name and up to three detail lines without searching again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct DialogueChat
{
    public GameObject Go_PlayerChat_For_ChatWin;
    public Text Txt_Playerlevel;
    public Text Txt_Time;
    public Image Img_PlayerIcon;
    public Button Img_PlayerIconFrame;
    public List<SpriteText> Txt_DetailList;
    public Text Txt_PlayerName;
    public GameObject Go_VocieMeg;
    public Button Btn_BossInvade;

    public DialogueChat(GameObject _parent, bool _isLeft)
    {
        Go_PlayerChat_For_ChatWin = _parent;
        Txt_Playerlevel = UGUITool.GetChildControl<Text>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Txt_Playerlevel");
        Txt_Time = UGUITool.GetChildControl<Text>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Txt_Time");
        Img_PlayerIcon = UGUITool.GetChildControl<Image>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Img_PlayerIconMask/Img_PlayerIcon");
        Txt_DetailList = new List<SpriteText>();
        // Finds Txt_Details0, Txt_Details1 and Txt_Details2 in that order, so each list index
        // matches the digit in the child's name.
        for (int i = 0; i < 3; i++)
        {
            var txtDetails = UGUITool.GetChildControl<SpriteText>(_parent, string.Format("Img_ChatBg/Txt_Details{0}", i));
            Txt_DetailList.Add(txtDetails);
        }
        Txt_PlayerName = UGUITool.GetChildControl<Text>(_parent, "Img_ChatBg/Go_Info/Go_PlayerInfo/Txt_PlayerName");
        // Unity's Transform.Find returns null for a path it cannot find, so reading .gameObject
        // throws here if this child is absent.
        Go_VocieMeg = _parent.transform.Find("Img_ChatBg/Go_Info/Go_VocieMeg").gameObject;
        Img_PlayerIconFrame= UGUITool.GetChildControl<Button>(_parent, "Go_PlayerIcon/Go_PlayerIcon/Img_PlayerIconFrame");
        // Only rows built with _isLeft look up this button. For other rows it stays null, so
        // callers must check it before use.
        Btn_BossInvade = _isLeft ? UGUITool.GetChildControl<Button>(_parent, "Img_ChatBg/Btn_BossInvade") : null;
    }
}
