/*
 * Fills a hero entry with portrait, localized name and damage ratio, skipping any widget left
 * unassigned. The ratio uses float's default ToString formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossInvadeLuckyHeroController : MonoBehaviour 
{
	public HeroPortraitCtrl heroHead;
	public Text txtName;
	public Text txtDamageRatio;
	
	public void DrawHeroInfo(int _heroId, int _level, int _rank, int _starLevel ,float _ratio)
	{
		if(heroHead)
		{
			heroHead.SetContent(_heroId, _rank, _level, _starLevel);
		}

		if(txtName)
		{
			RefActor refData = RefActor.GetRefData(_heroId);
			txtName.text = GameMessage.GetLang(refData.Name);
		}

        if(txtDamageRatio)
        {
            txtDamageRatio.text = _ratio.ToString();
        }

	}
}
