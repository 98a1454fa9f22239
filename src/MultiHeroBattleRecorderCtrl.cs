/*
 * Fills one row of a battle damage list from a HeroBattleRecorder: the player name, hero name,
 * level, damage and portrait, plus the hero's share of total damage on a slider.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultiHeroBattleRecorderCtrl : MonoBehaviour
{
    public Text txtPlayerName;
    public Text txtHeroName;
    public Text txtHeroLevel;
    public Text txtHeroHurt;
    public HeroPortraitCtrlSimple heroPortrait;
    public Slider sldHurtRatio;

    private HeroBattleRecorder heroRecorder;
    private int totalHurt;

    public void Init(HeroBattleRecorder _recorder, int _totalHurt)
    {
        heroRecorder = _recorder;
        totalHurt = _totalHurt;
        DrawRecorder();
    }

    private void DrawRecorder()
    {
        txtPlayerName.text = heroRecorder.playerName;
        RefActor heroRefData = RefActor.GetRefData(heroRecorder.HeroId);
        string name = GameMessage.GetLang(heroRefData.Name);
        txtHeroName.text = name;
        txtHeroHurt.text = heroRecorder.HeroHurt.ToString();
        txtHeroLevel.text = heroRecorder.HeroLevel.ToString();
        heroPortrait.SetContent(heroRecorder.HeroId, 0);
        // Float division: 250 out of 1000 gives 0.25, and a total of 0 yields Infinity or NaN
        // rather than an exception.
        sldHurtRatio.value = (float)heroRecorder.HeroHurt / (float)totalHurt;
    }
}
