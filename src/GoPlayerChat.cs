/*
 * Displays one chat message as a row in a recycled scroll list. Each row holds a left bubble for
 * other players and a right bubble for the local player, and InitInfo shows only one of them.
 * SetContent fills that bubble and uses GetCharacterWidth to split the text into width-limited
 * lines, one detail text per line. Clicking another player's icon opens a player info window. The
 * left bubble's boss button runs a chain of calls: join request, then formation request, then the
 * prepare window. The two scroll callbacks pull the next or previous ChatData from the scroll view
 * and hide the row when it gets null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoPlayerChat : InfiniteItem
{
    private DialogueChat leftDialogue;
    private GameObject go_LeftDialogue;
    private DialogueChat rightDialogue;
    private GameObject go_RightDialogue;

    private Vector3 offset = new Vector3(-500, -100, 0);
    /// <summary>
    /// Pixel width budget per line in GetCharacterWidth: a line is cut at the first glyph whose
    /// running width reaches 900.
    /// </summary>
    private float maxlength = 900;
    private BossInvadeModel model;


    private float recorderHeight;
    protected ChatScrollView ChatScrollRect;

    private Text Normaltxt;
    private int LineIndex;

    /// <summary>
    /// Reused buffer returned by GetCharacterWidth; it is cleared on every call, so a returned list
    /// is only valid until the next call.
    /// </summary>
    private List<string> contentList = new List<string>();

    private ChatData _Curdata;
    protected override void Awake()
    {
        base.Awake();

        recorderHeight = mRect.rect.height;
        ChatScrollRect = (ChatScrollView)scrollRect;
        go_LeftDialogue = transform.Find("Go_PlayerChat_L_For_ChatWin").gameObject;
        leftDialogue = new DialogueChat(go_LeftDialogue, true);


        go_RightDialogue = transform.Find("Go_PlayerChat_R_For_ChatWin").gameObject;
        rightDialogue = new DialogueChat(go_RightDialogue, false);

        //点击玩家信息显示菜单栏
        leftDialogue.Img_PlayerIconFrame.onClick.AddListener(Btn_PlayerIcon);
        rightDialogue.Img_PlayerIconFrame.onClick.AddListener(Btn_PlayerIcon);

        leftDialogue.Btn_BossInvade.onClick.AddListener(BtnBossInvadeOn_Click);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        leftDialogue.Img_PlayerIconFrame.onClick.RemoveAllListeners();
        rightDialogue.Img_PlayerIconFrame.onClick.RemoveAllListeners();
    }

    public void BtnBossInvadeOn_Click()
    {
        // The model is kept in the field so BtnBossInvadeCallBack can send the formation request
        // through the same instance.
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        //申请入队
        model.RequestAcceptJoin(_Curdata.PlayerID,_Curdata.BossAsk[4], true, BtnBossInvadeCallBack);


    }

    void BtnBossInvadeCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // After a successful join, the hero list of the attacker team for level challenges is
            // sent as the formation; SetFormCallBack then closes all windows and opens the prepare
            // window.
            int formationId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
            List<int> heroids = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(formationId).HeroList;
            model.RequestSetForm(heroids, 0, SetFormCallBack);
        }
    }

    void SetFormCallBack(bool _isOk, int _power)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            BossInvadeModel model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            BITeammateBiz biz = new BITeammateBiz(model);

            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", biz);
        }
    }



    public void Btn_PlayerIcon()
    {
        // Compares the sender's name with the local team name, so clicking the player's own bubble
        // does nothing.
        if (_Curdata != null && _Curdata.PlayerName != Singleton<CharacterMgr>.Instance.TeamName.Value)
        {
            IChatData iChatdata = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
            ChatPlayerInfoWinBiz biz = new ChatPlayerInfoWinBiz(_Curdata, iChatdata, ChatScrollRect.ChatBiz(), this.transform, offset, 290, -290);
            Singleton<UIWindowController>.Instance.OpenWindow("ChatPlayerInfoWin", biz);
        }
    }


    /// <summary>
    /// Splits chat content into display lines by summing glyph widths from the pooled text's font
    /// and cutting where the running width reaches maxlength. A short face tag that straddles a cut
    /// is kept whole on the earlier line.
    /// </summary>
    private List<string> GetCharacterWidth(string _content)
    {
        // The pooled text is fetched once and used only for its font and font size when measuring.
        if (Normaltxt == null)
            Normaltxt = SpriteTextPoolMgr.RequireNormalText();

        // Content longer than the configured ChatBitLmit is truncated before measuring.
        int bitLimit = RefGeneral.GetIntValue("ChatBitLmit", 0);
        if (_content.Length > bitLimit)
            _content = _content.Substring(0, bitLimit);

        LineIndex = 0;

        float length = 0;
        float oldlength = 0;
        // Puts the glyphs into the font texture so that GetCharacterInfo below can return their
        // sizes.
        Normaltxt.font.RequestCharactersInTexture(_content, Normaltxt.fontSize, FontStyle.Normal);

        contentList.Clear();
        int nextPos = -1;

        for (int i = 0; i < _content.Length; i++)
        {
            // nextPos is set past 0 only after a face tag is kept on a line; characters up to the
            // end of that tag are skipped and not measured.
            if (i < nextPos)
                continue;
            nextPos = 0;
            CharacterInfo info;
            Normaltxt.font.GetCharacterInfo(_content[i], out info, Normaltxt.fontSize);
            oldlength = length;
            length += info.width;
            bool isface = false;
            // Fires once each time the running width crosses the limit. The line runs from
            // LineIndex up to, but not including, character i.
            if (oldlength < maxlength && length >= maxlength)
            {
                string str = _content.Substring(LineIndex, i - LineIndex);
                int faceStart = str.LastIndexOf("<");
                int faceIndex = 0;
                if (faceStart != -1)
                {
                    // For example, with LineIndex 0, i at 10 and '<' at 8 in the piece, faceStart
                    // becomes 8. If '>' is one character into the rest, faceIndex becomes 12, and
                    // the candidate tag is the four characters from 8 to 11.
                    faceStart = faceStart + LineIndex;


                    string faceTempStr = _content.Substring(i);
                    faceIndex = faceTempStr.IndexOf(">");
                    if (faceIndex != -1)
                    {
                        // Converts the offset of '>' in the remaining text into an index into the
                        // whole string, just past the tag.
                        faceIndex += i + 1;

                        isface = IsFaceStr(_content.Substring(faceStart, faceIndex - faceStart));
                        if (isface)
                        {
                            str = _content.Substring(LineIndex, faceIndex - LineIndex);
                            nextPos = faceIndex;
                        }
                    }

                }

                // The next line starts after the tag when one was kept, otherwise at the character
                // that crossed the limit; widths restart from 0.
                LineIndex = isface ? faceIndex : i;
                oldlength = 0;
                length = 0;
                contentList.Add(str);
            }
        }
        // LineIndex stays 0 when no cut was made, so the whole text becomes one line; otherwise
        // the remainder after the last cut is the final line.
        if (LineIndex == 0)
            contentList.Add(_content);
        else
        {
            contentList.Add(_content.Substring(LineIndex));
        }
        return contentList;
    }

    /// <summary>
    /// Candidates longer than four characters are rejected. Otherwise the first and last characters
    /// are dropped, the inner part is prefixed with Face_ and looked up as an icon, and a non-empty
    /// ID counts as a face; for example, "&lt;ab&gt;" looks up Face_ab.
    /// </summary>
    private bool IsFaceStr(string _str)
    {
        if (_str.Length > 4)
            return false;
        var str = _str.Substring(1, _str.Length - 2);
        str = str.Insert(0, "Face_");
        RefIcon refdata = RefIcon.GetRefData(str);
        return !string.IsNullOrEmpty(refdata.ID);
    }

    //设置右边对话框
    public void SetRightDialogue(float _offset)
    {
        // Adds to the current position, so repeated calls accumulate.
        go_RightDialogue.transform.localPosition += new Vector3(_offset, 0, 0);
    }

    public void InitInfo(ChatData _data)
    {
        _Curdata = _data;
        go_LeftDialogue.SetActive(!_data.IsSelf);
        go_RightDialogue.SetActive(_data.IsSelf);
        DialogueChat _dialogueChat = _data.IsSelf ? rightDialogue : leftDialogue;

        // The count comes from the left list but indexes both lists, so both dialogues need the
        // same number of detail texts. Every line on both sides is recycled and hidden before the
        // chosen side is refilled, because rows are reused for other messages.
        for (int i = 0; i < leftDialogue.Txt_DetailList.Count; i++)
        {
            leftDialogue.Txt_DetailList[i].ReycleSpriteText();
            rightDialogue.Txt_DetailList[i].ReycleSpriteText();
            leftDialogue.Txt_DetailList[i].gameObject.SetActive(false);
            rightDialogue.Txt_DetailList[i].gameObject.SetActive(false);
        }

        SetContent(_dialogueChat, _data);
    }

    private void SetContent(DialogueChat _dialogueChat, ChatData _data)
    {
        _dialogueChat.Txt_Playerlevel.text = _data.PlayerLevel.ToString();

        List<string> list = GetCharacterWidth(_data.ChatContent);

        // One detail text per line, so the dialogue must have at least as many detail texts as the
        // lines returned.
        for (int i = 0; i < list.Count; i++)
        {
            _dialogueChat.Txt_DetailList[i].gameObject.SetActive(true);
            _dialogueChat.Txt_DetailList[i].DrawContent(list[i]);
        }

        _dialogueChat.Txt_PlayerName.text = _data.PlayerName;
        _dialogueChat.Go_VocieMeg.SetActive(false);
        RefActor role = RefActor.GetRefData(_data.ChatIcon);
        RefIcon.SetSprite(_dialogueChat.Img_PlayerIcon, role.HeadIcon);
        // D2 pads each part to two digits, so a send time of 9 h 5 min shows as 09:05.
        _dialogueChat.Txt_Time.text = string.Format("{0}:{1}", _data.SendTime.Hour.ToString("D2"), _data.SendTime.Minute.ToString("D2"));

        if (_dialogueChat.Btn_BossInvade != null)
        {
            // Shown only for messages that carry BossAsk data; the null check skips a dialogue
            // that has no such button.
            _dialogueChat.Btn_BossInvade.gameObject.SetActive(_data.BossAsk != null);
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        // Shows the next message, or hides the row when the scroll view returns null.
        ChatData _data = ChatScrollRect.GetNextItem();
        if (_data != null)
        {
            InitInfo(_data);
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        // Same as DoFirstToLast, but for the previous message.
        ChatData _data = ChatScrollRect.GetLastItem();
        if (_data != null)
        {
            InitInfo(_data);
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }
}
