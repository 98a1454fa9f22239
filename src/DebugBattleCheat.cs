/*
 * Provides a cheat-command console for battles. Awake registers each command name with its
 * description, then builds a help text from them that seeds the scrollable record box. While
 * `isOpen` is true, OnGUI draws the box, a command text field and a Send button. Send, the Return
 * key, or an outside call to QuickEnter all pass the current field text to SendCheatMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugBattleCheat : MonoBehaviour
{
    public static bool isOpen = false;

    /// <summary>
    /// Set in Awake, so if several components exist, the last one to wake is the one referenced.
    /// </summary>
    public static DebugBattleCheat instance;
    private float lastEnter = 0f;
    private string cheatString = string.Empty;
    private string recordString = string.Empty;
    private Vector2 scrollValue = Vector2.zero;
    private int boxHeight = 300;

    /// <summary>
    /// Maps command name to description. Dictionary.Add throws on a duplicate key, so registering
    /// the same name twice makes Awake fail. Dictionary does not promise any enumeration order for
    /// the help text.
    /// </summary>
    private Dictionary<string, string> commandList = new Dictionary<string, string>();

    private void Awake()
    {
        instance = this;
        commandList.Add("AddBuffToLeader", "给队长加buff 参数buffId");
        commandList.Add("AddBuff", "添加buff到指定人 参数sid buffid");
        commandList.Add("DamageToLeader", "给队长造成伤害 参数sid value");
        commandList.Add("HealToLeader", "给队长治疗 参数sid value");
        commandList.Add("AllHpMax", "所有人血量变为 1000000");
        commandList.Add("SelfHpMax", "玩家角色血量变为 1000000");
        commandList.Add("ReplyRage", "回复所有怒气");
        commandList.Add("StopEnemy", "敌人停止行动 不攻击");
        commandList.Add("Win", "胜利");
        commandList.Add("Shake", "摇晃屏幕");
        commandList.Add("EnterEndless", "进入无尽模式");
        commandList.Add("EnterTeach", "进入教学模式");
        commandList.Add("EnterWorldBoss", "进入世界boss");
        commandList.Add("RecvChatInfo", "虚拟接收聊天内容");
        commandList.Add("whosyourdaddy", "无敌");

        recordString += "命令列表(不区分大小写)：\n";
        foreach (var pair in commandList)
        {
            recordString += pair.Key + " " + pair.Value + "\n";
        }
    }

    private void OnGUI()
    {
        if (!isOpen)
            return;
        Show_Open();
    }

    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 10;
        int Width = 100;
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, Width, height), "Close"))
            isOpen = false;
        posY += height;
        GUILayout.BeginHorizontal();
        // Shifts the scroll box 200 px left of the button column. The box is Width + 200 = 300 px
        // wide, so it extends 100 px past posX.
        GUILayout.Space(posX - 200);
        GUILayout.BeginVertical();
        GUILayout.Space(posY);
        scrollValue = GUILayout.BeginScrollView(scrollValue, false, true, GUILayout.Width(Width + 200), GUILayout.Height(boxHeight));
        GUILayout.TextArea(recordString);
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        posY += boxHeight;

        GUI.Label(new Rect(posX - 150, posY, Width, height), "命令:");
        cheatString = GUI.TextField(new Rect(posX - 100, posY, Width + 100, height), cheatString);
        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "Send"))
        {
            this.SendCheatMessage(cheatString);
        }

        // OnGUI runs for several events per frame, and key-down and key-up both carry the key
        // code. The 0.3 s gap since the last send stops one press of Return from sending the same
        // text more than once.
        if (Time.time - lastEnter > 0.3f && Event.current.keyCode == KeyCode.Return)
        {
            lastEnter = Time.time;
            this.SendCheatMessage(cheatString);
        }
    }

    /// <summary>
    /// Sends whatever is currently in the text field, the same as pressing Send.
    /// </summary>
    public void QuickEnter()
    {
        this.SendCheatMessage(cheatString);
    }

    public void SendCheatMessage(string _cheat)
    {

    }

    //队长增加buff
    private void AddBuffToLeader(int buffId)
    {
    }

    //给sid增加buff
    private void AddBuff(int targetSid, int buffId)
    {
    }

    //队长受伤 触发
    private void DamageToLeader(int value)
    {
    }

    //队长治疗 触发
    private void HealToLeader(int value)
    {
    }
}
