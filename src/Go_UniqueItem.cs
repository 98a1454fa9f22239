/*
 * Shows one required item as "owned/needed", with an acquire button when the player is short. It
 * re-reads the stock on every item stack change event. It also plays a timed chain of UI effects:
 * a glow on itself, one effect flown along the path, then a final effect on goPoint2. An item id
 * of 0 marks the slot as empty, so refreshes and effects are skipped.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 提升突破对象
/// </summary>
public class Go_UniqueItem : MonoBehaviour
{
    /// <summary>
    /// 背景图片
    /// </summary>
    Image Img_Bg;
    /// <summary>
    /// 图标图片
    /// </summary>
    Image Img_Icon;
    /// <summary>
    /// 边框图片
    /// </summary>
    Image Img_Frame;
    /// <summary>
    /// 文字
    /// </summary>
    Text Txt_Num;
    /// <summary>
    /// 获得途径按钮
    /// </summary>
    Button Btn_Add;
    /// <summary>
    /// 获得途径图片
    /// </summary>
    Image ImageBtn_Add;

    /// <summary>
    /// Target object for the last effect in FlyEffect.
    /// </summary>
    public GameObject goPoint2;

    /// <summary>
    /// 道具ID
    /// </summary>
    private int itemID;
    /// <summary>
    /// 道具需求
    /// </summary>
    private int itemcost;
    /// <summary>
    /// 激活状态
    /// </summary>
    private int star;

    GameObject centreHero;
    //隐藏时间
    public float HideTime;
    //延时时间
    public float StarTime;
    

    //粒子路径
    public List<Vector3> path = new List<Vector3>();
    //粒子效果
    private List<GameObject> EffectList = new List<GameObject>();
    Actor actor;
    Camera showCamera;

    private void Awake()
    {
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Img_Frame");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
        Btn_Add = gameObject.GetComponent<Button>();
        ImageBtn_Add = UGUITool.GetChildControl<Image>(gameObject, "Btn_Add");

        Btn_Add.onClick.AddListener(BtnAddOn_Click);

        // Removed again in OnDestroy, so the manager holds no handler of a destroyed slot.
        ItemManager.Instance.ItemStackChangeEvent += Refresh; 
    }
    private void OnDestroy()
    {
        Btn_Add.onClick.RemoveAllListeners(); 
        ItemManager.Instance.ItemStackChangeEvent -= Refresh;  
    }
    #region  刷新道具
    /// <summary>
    /// The stack argument is not read; the owned count is fetched again. Example: owning 3 of a
    /// needed 5 shows "3/5" in red with the add button visible. Owning 5 shows it in white and
    /// hides the button.
    /// </summary>
    public void Refresh(ItemStack _itemStack)
    {
        if (itemID == 0)
            return;
        int Count = ItemManager.Instance.GetItemNum(itemID);
        Txt_Num.text = string.Format("{0}/{1}",Count.ToString(),itemcost);
        Txt_Num.color = itemcost <= Count ? Color.white : Color.red;
        ImageBtn_Add.gameObject.SetActive(itemcost > Count);
    }
    #endregion

    /// <summary>
    /// Marks the slot empty, so later Refresh and PlayEffect calls return without doing anything.
    /// </summary>
    public void SetItem() {
        itemID = 0;
    }
    
    /// <summary>
    /// _star is stored but not used by the display logic here.
    /// </summary>
    public void InitInfo(int _itemID, int _itemConst,int _star)
    {
        star = _star; 
        itemID = _itemID;
        itemcost = _itemConst;
        RefUniformItem refItem = RefUniformItem.GetRefdata(_itemID);
        RefIcon.SetSprite(Img_Icon, refItem.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", refItem.Quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", refItem.Quality));
  
        var Count = ItemManager.Instance.GetItemNum(_itemID);

        Txt_Num.text = string.Format("{0}/{1}", Count.ToString(), _itemConst);
        Txt_Num.color = _itemConst <= Count ? Color.white : Color.red;
        ImageBtn_Add.gameObject.SetActive(_itemConst > Count);
    }

    #region 播放动画
    public void PlayEffect(GameObject _go) {
        if(itemID != 0){
            this.centreHero = _go;
            // The coroutine is started by name, so renaming FlyEffect needs this string changed
            // too.
            StartCoroutine("FlyEffect");
        } 
    }
    #endregion

    #region  关闭特效
    public void StopEffect()
    {
        //底部光效
        for (int i = 0; i < EffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.StopSfx(EffectList[i]);
        }
        EffectList.Clear();
    }
    #endregion

    #region 特效飞行效果
    /// <summary>
    /// Moves the effect linearly along the path points over HideTime seconds.
    /// </summary>
    public void Init(GameObject _go)
    {
        iTween.MoveTo(_go, iTween.Hash("path", path.ToArray(), "time", HideTime,"easetype", iTween.EaseType.linear));   
    }
    #endregion

    #region 播放分解动画
    /// <summary>
    /// Order: wait StarTime, glow on this slot, launch one flying effect (the loop runs once), wait
    /// 0.2 s and then HideTime, play the end effect on goPoint2, and finally stop the flown
    /// effects.
    /// </summary>
    private IEnumerator FlyEffect()
    {
        yield return new WaitForSeconds(StarTime);
        GameObject sfx = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, "E_UI_SoulCraftStrength_1", 1f, true, WindowType.Flag);
        for (int i = 1; i > 0; i--)
        {
            DelayEffect();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(HideTime);
        sfx = Singleton<SFXPlay>.Instance.PlayUIEffect(goPoint2, "E_UI_SoulCraftStrength_6", 1f, true, WindowType.Flag);
        StopEffect();
    }
    private void DelayEffect()
    {
        GameObject sfx = Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Frame.gameObject, "E_UI_SoulCraftStrength_2", 1f, true, WindowType.Flag);
        EffectList.Add(sfx);
        Init(sfx);
    }
    #endregion

    #region 计算坐标
    private Vector3 GetHeroPosition()
    {
        // When no hero is shown, the result is Vector3.zero.
        actor = HeroInfoWin.GetShowHero();
        if (actor != null)
        {
            return UI3DWidgetManager.WorldToUgui(actor.WeaponRender.transform.position, GetHeroShowCamera());
        }
        return Vector3.zero;
    }

    Camera GetHeroShowCamera()
    {
        // The camera is found by scene path once and then cached.
        if (showCamera == null)
        {
            showCamera = GameObject.Find("HeroExhibition/HeroCamera").GetComponent<Camera>();
        }
        return showCamera;
    }
    #endregion

    private void BtnAddOn_Click()
    {
        // The acquiring-way window reads the item id from this static field, so it is set before
        // the window opens.
        ItemAcquiringWayWin.ItemId = itemID;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
    }
}
