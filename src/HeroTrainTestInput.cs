/*
 * Opens the hero training window with a new HeroTrainBiz when F is pressed. It opens only if the
 * current hero is at least level 30; otherwise it logs a message.
 */
using UnityEngine;

public class HeroTrainTestInput : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.F))
        {
            OpenHeroTrainWin();
        }
    }

    void OpenHeroTrainWin()
    {
        int heroID = HeroModule.BizHero.GetCurrentHero();
        // The level is read with GetBoHero(heroID, true) and compared against a hard-coded 30.
        if (HeroModule.BizHero.GetBoHero(heroID, true).level.Value >= 30)
        {
            HeroTrainBiz biz = new HeroTrainBiz();

            Singleton<UIWindowController>.Instance.OpenWindow("HeroTrainWin", biz);
        }
        else
        {
            CatDebugger.Log("英雄等级小于30级，培养功能暂未开放！");
        }
        
    }
}
