/*
 * Fills one row of a per-hero list with the hero's portrait at its rank level, the given amount as
 * text, and a bar showing that amount's share of the total.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExportInfo : MonoBehaviour
{
    private Text txtdamage;
    private HeroPortraitCtrlSimple heroProtrait;
    private Slider pgbCurExp;
    private void Awake()
    {
        txtdamage = UGUITool.GetChildControl<Text>(gameObject, "Txt_damage");
        pgbCurExp = UGUITool.GetChildControl<Slider>(gameObject, "Pgb_CurExp");
        heroProtrait = UGUITool.GetChildControl<HeroPortraitCtrlSimple>(gameObject, "Go_HeroProtrait");
    }
    public void InitInfo(int _expro, int _heroid, int _allexpro)
    {
        HeroModule.BoHeroInList boHero = HeroModule.BizHero.GetBoHeroInList(_heroid, false);
        heroProtrait.SetContent(_heroid, boHero.rankLevel.Value);
        txtdamage.text = _expro.ToString();
        // A zero in either value empties the bar without dividing; 30 of 120 fills a quarter.
        if (_allexpro == 0 || _expro == 0)
        {
            pgbCurExp.value = 0;
        }
        else
            pgbCurExp.value = _expro / (float)_allexpro;
    }
}
