/*
 * Fills one team's panel on the loading screen: team name, up to two hero icons, the captain's
 * character material and an animated loading percentage. Initinfo reads either the local Duelist
 * attacker team from BattleTeamMgr or a remote NetPlayerInfo. Slidervale animates the percentage
 * over half a second from the last target to the new one, and a value reaching 100 sends
 * LoadingForPveWinClosed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Go_LoadingTeam : MonoBehaviour
{
    /// <summary>
    /// Awake expects children Go_player_0 and Go_player_1; a missing one makes Find return null and
    /// the .gameObject access throw.
    /// </summary>
    const int TeamNum = 2;
    private Text txtPlayName;
    private Text txtLoadingPercent;
    private GameObject goHeroCharacter;
    /// <summary>
    /// Last target passed to Slidervale, used as the start of the next animation.
    /// </summary>
    private int progress;
    private List<GameObject> _Player = new List<GameObject>();


    void Awake () {
        txtPlayName = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_PlayName");
        txtLoadingPercent = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Progress bar");
        goHeroCharacter = transform.Find("Go_HeroCharacter").gameObject;

        for (int i = 0; i < TeamNum; i++)
        {
            string goName = "Go_player_" + i;
            GameObject goPlayer = transform.Find(goName).gameObject;
            _Player.Add(goPlayer);
        }
    }
	
    /// <summary>
    /// 初始化信息st
    /// </summary>
    public void Initinfo(bool _ismy, NetPlayerInfo _Teaminfo = null)
    {
        int captainID = 0;
        if (_ismy)
        {
            txtPlayName.text = CharacterMgr.Instance.TeamName.Value;
            var team = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Duelist, EDungeonTeamType.Attacker));
            captainID = team.CaptainId;
           
                for (int i = 0; i < TeamNum; i++)
                {
                    // Index 0 of the hero list is skipped, so slot i shows hero i + 1, e.g. three
                    // heroes fill both slots, two heroes hide slot 1, and one hero hides both.
                    if (i < team.HeroList.Count - 1)
                    {
                        _Player[i].GetComponent<Img_HeroIconControl>().InitLoadPve(team.HeroList[i + 1]);
                        _Player[i].SetActive(true);
                    }
                    else
                    {
                        _Player[i].SetActive(false);
                    }
                }
            
         
        }
        else
        {
            // The remote branch needs _Teaminfo even though it defaults to null, and takes the
            // first hero id as the captain.
            txtPlayName.text = _Teaminfo.Name;
            captainID = _Teaminfo.HeroIds[0];
            for (int i = 0; i < TeamNum; i++)
            {
                if (i < _Teaminfo.HeroIds.Count - 1)
                {
                    _Player[i].GetComponent<Img_HeroIconControl>().InitTeamInfo(_Teaminfo.HeroIds[i+1]);
                    _Player[i].SetActive(true);
                }
                else
                {
                    _Player[i].SetActive(false);
                }
            }
        }

        RefActor _actor = RefActor.GetRefData(captainID);
        // The material name is the captain's model id appended to a prefix, e.g. ModelId 12 gives
        // Loading_Character_12.
        string mName = "Loading_Character_" + _actor.ModelId.ToString();
        MeshRenderer _render1 = goHeroCharacter.GetComponent<MeshRenderer>();
        _render1.material = LocalAssetMgr.Instance.Load_LoadScenesMaterial(mName);
    }

    //设定进度条
    public void Slidervale(int _vale)
    {
        // Stopping by name only affects coroutines started by name, which is why StartCoroutine
        // also uses the string form; this keeps two animations from writing the text at once.
        StopCoroutine("Co_ChangeSlider");
        SliderData _data = new SliderData(progress, _vale);
        StartCoroutine("Co_ChangeSlider", _data);
        // The target is stored at once, so a call made mid-animation starts from this target
        // rather than from the value on screen.
        progress = _vale;
    }

    //协程滑动
    IEnumerator Co_ChangeSlider(SliderData _data)
    {
        float time = 0.5f;
        while (time > 0)
        {
            time -= Time.deltaTime;
            // t runs from 1 down to 0 as time counts down, so the value moves from from to to,
            // e.g. 40 to 80 is 60 halfway; a negative last time is clamped by Lerp to exactly to,
            // and the cast truncates.
            int vale = (int)Mathf.Lerp(_data.to, _data.from, time / 0.5f);
            if (vale >= 100)
            {
                vale = 100;
                // The close message is sent on each frame whose value is at least 100, not once.
                WinMsg.SendMsg(WinMsgType.LoadingForPveWinClosed);
            }
            txtLoadingPercent.text = string.Format("{0}%", vale.ToString());
            yield return null;
        }
    }

    /// <summary>
    /// Packs the start and end values into one object, since the string form of StartCoroutine
    /// passes a single argument.
    /// </summary>
    class SliderData
    {
        public int from;
        public int to;

        public SliderData(int _from, int _to)
        {
            from = _from;
            to = _to;
        }
    }
}
