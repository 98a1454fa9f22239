/*
 * Drives the equipment star-upgrade screen. It shows the current equipment's name and icons, its
 * base attributes before and after the next star, the star row, phase progress and success rate,
 * and it runs the upgrade animations. Subscriptions to the item manager's CurShowEquip and
 * StarFate redraw the panel. Manager events, hooked in OnPreOpen and unhooked in OnPreClose,
 * report finished stars, finished phases and successes. The window shares its slot and gen widget
 * lists with the manager. A single upgrade passes through Prompt and the manager's EquipAddStar,
 * and manager events then start the fly-to-star sequence, the attribute pop-up and the phase bar
 * tween.
 */
using UnityEngine;

using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 装备升级界面
/// </summary>
 public class EquipUpgradeWin : UIBaseWindow, IEscapeClickHandler
    {
        /// <summary>
        /// Filled outside the shown methods. ClearSlot and ClearEffect index its first MAX_Star
        /// entries, so it needs at least that many, and AddSubscribe hands this same list object to
        /// the manager as EquipStarList.
        /// </summary>
        public List<Go_EquipSlot> _EquipList = new List<Go_EquipSlot>();
        /// <summary>
        /// InitGen and ClearEffect index its first MAX_Gen entries (a count set on the manager), so
        /// the list must be at least that long.
        /// </summary>
        public List<Go_EquipGenItem> EquipGenItem = new List<Go_EquipGenItem>();
        /// <summary>
        /// Number of base attribute rows built in OnInitGUI. UpdateStar and ChangeTip index these
        /// arrays up to refEquip.BaseAttributeType.Count, which must not exceed this value.
        /// </summary>
        private const int MAX_BASICPROPERTY_COUNT = 2;
        /// <summary>
        /// Stars shown per row. It is also the number of phase markers and cleared slots, and the
        /// divisor that splits a star level into a tier and a position.
        /// </summary>
        private const int MAX_Star = 5;
        private Text txtEquipName;
        private Image imgEquipquality;
        private Image imgEquipIcon;
        private Image imgEquipQualityFrame;
        private Image[] StarOwner = new Image[5];
        private Text[] txtAttrNames = new Text[MAX_BASICPROPERTY_COUNT];
        private Text[] txtAttrValues = new Text[MAX_BASICPROPERTY_COUNT];
        private Text[] txtAttrValuesAfter = new Text[MAX_BASICPROPERTY_COUNT];
        private GameObject[] Go_PhaseList = new GameObject[5];
        private Button btnUpgrade;
        private Button btnAutoUpgrade;
        /// <summary>
        /// Reference data of the shown equipment, set in InitInfo before UpdateStar runs.
        /// UpdateStar and ChangeTip read its attribute count.
        /// </summary>
        private RefEquip refEquip;  

        private GameObject Go_Successrate;//成功率容器
        private Text txtSuccessrate;//成功率
        private Slider pgbPhase;//阶层


        private Text Txt_Static;//升阶属性状态文字
        private Text Txt_AddTip;//升阶属性增加文字

        /// <summary>
        /// Gain per attribute from the current star to the next, filled in UpdateStar and passed
        /// with HikeupString to the pop-up in Hikeup. At max star UpdateStar skips it, so it keeps
        /// the previous values.
        /// </summary>
        private int[] HikeupNum = new int[MAX_BASICPROPERTY_COUNT];//记录加的属性值
        private string[] HikeupString = new string[MAX_BASICPROPERTY_COUNT];//记录属性文本

        /// <summary>
        /// Checked for null in Hikeup, so the prefab is instantiated only while no instance is
        /// held.
        /// </summary>
        private GameObject hikeup;//动态实例化
        private GameObject FlyEffect;

        protected override void OnInitGUI()
        {
            base.OnInitGUI();
           
            txtEquipName = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_EquipName/Txt_EquipName");
            imgEquipquality = UGUITool.GetChildControl<Image>(gameObject,"Go_EquipRefine/Go_Equip/Img_Equipquality");
            imgEquipIcon = UGUITool.GetChildControl<Image>(gameObject,"Go_EquipRefine/Go_Equip/Img_EquipIcon");
            imgEquipQualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_EquipRefine/Go_Equip/Img_EquipQualityFrame");

            for (int i = 0; i < MAX_BASICPROPERTY_COUNT; i++)
            {
                // Each path ends with the 1-based row index: i = 0 gives
                // Go_attribute1/Txt_bfattribute_1.
                string path = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_bfattribute_{0}", i + 1,i+1);
                txtAttrNames[i] = UGUITool.GetChildControl<Text>(gameObject,path);
                path = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_beforenum_{0}", i + 1,i+ 1);
                txtAttrValues[i] = UGUITool.GetChildControl<Text>(gameObject, path);
                path = string.Format("Go_EquipRefine/Go_attribute/Go_attribute{0}/Txt_afternum_{0}", i + 1, i+1);
                txtAttrValuesAfter[i] = UGUITool.GetChildControl<Text>(gameObject, path);
            }
            // Stars and phase markers are found in one loop, so each needs MAX_Star children
            // numbered 1 to 5.
            for (int i = 0; i < MAX_Star; ++i)
            {
                string path = string.Format("Go_EquipRefine/Go_Star/Img_Star{0}", (i + 1));
                StarOwner[i] = UGUITool.GetChildControl<Image>(gameObject, path);
                path = string.Format("Go_EquipRefine/Go_PhaseList/Go_Phase{0}", (i + 1));
                Go_PhaseList[i] = transform.Find(path).gameObject;
            }
            Txt_Static = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_attribute/Txt_Static");
            Txt_AddTip = UGUITool.GetChildControl<Text>(gameObject, "Go_EquipRefine/Go_attribute/Txt_AddTip");
            Go_Successrate = transform.Find("Go_EquipRefine/Go_Successrate").gameObject;
            txtSuccessrate = UGUITool.GetChildControl<Text>(gameObject,"Go_EquipRefine/Go_Successrate/Txt_Successrate");

            pgbPhase = UGUITool.GetChildControl<Slider>(gameObject,"Go_EquipRefine/Go_PhaseList/Pgb_Phase");

            btnUpgrade = UGUITool.GetChildControl<Button>(gameObject, "Go_EquipRefine/Btn_Upgrade");
            btnAutoUpgrade = UGUITool.GetChildControl<Button>(gameObject,"Go_EquipRefine/Btn_AutoUpgrade");
        }

        protected override void OnPreOpen()
        {
            base.OnPreOpen();
            // Takes the hero equipment window's sibling index, so the two windows sit next to each
            // other in the parent's draw order.
            if (Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
            {
                this.gameObject.transform.SetSiblingIndex(HeroEquipWin.Transform.GetSiblingIndex());
            } 

            // Button listeners and the four manager events added here are all removed in
            // OnPreClose, so an open and close pair leaves no duplicate handler.
            btnUpgrade.onClick.AddListener(OnBtn_Upgrade);
            btnAutoUpgrade.onClick.AddListener(OnBtn_AutoUpgrade);

            Singleton<ItemManager>.Instance.FinishedStar += UpdateStar;
            Singleton<ItemManager>.Instance.FinishedPhase += UpdateStarPhase;

            Singleton<ItemManager>.Instance.EqustarSucceed += StarSucceedEffect;
            Singleton<ItemManager>.Instance.EquPhaseSucceed += PhaseSucceedEffect;
        }

        protected override void AddSubscribe()
        {
            base.AddSubscribe();
            // Each subscription is kept in subscribe with the base window's other subscriptions.
            subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x => 
            {
                InitInfo(x);
            }));

            subscribe.Add(Singleton<ItemManager>.Instance.StarFate.Subscribe(x => 
            {
                UpdateFate(x);
            }));
            // Both lists are passed by reference, so slot values the manager changes show up in
            // this window's widgets.
            InitGen();
            Singleton<ItemManager>.Instance.EquipStarList = _EquipList;
            Singleton<ItemManager>.Instance.EquipGenItem = EquipGenItem;
        }

        public bool OnEscapeClick()
        {
            if (this.windowState == WindowState.Opened)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);

                WinMsg.SendMsg(WinMsgType.HideAllEquipButtonSelectState);

                return true;
            }

            return false;
        }
        

        private void UpdateFate(float _vale)
        {
            // Reads StarFate.Value again instead of using the argument. The value is rounded to
            // two decimals, scaled to a percent and clamped to 0..100: 0.5 gives 50 %, and 1.3
            // gives 130, shown as 100 %.
            txtSuccessrate.text = string.Format("{0} %", Mathf.Clamp((int)(System.Math.Round(Singleton<ItemManager>.Instance.StarFate.Value, 2)*100), 0,100));
        }

        private void UpdateStar(HeroEquip _equip)
        {
            Singleton<ItemManager>.Instance.GetNextStarorStarPhase(_equip.StarLv.Value, _equip.StarPhase.Value);
            int star = _equip.StarLv.Value;
            // At MaxEquStar the status text shows instead of the gain tip; the after-value labels
            // and the success rate panel are hidden by the same test.
            Txt_Static.gameObject.SetActive(_equip.StarLv.Value== Singleton<GeneralDefine>.Instance.MaxEquStar);
            Txt_AddTip.gameObject.SetActive(!(_equip.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar));
            // Loops over the equipment's own base attribute count, not the array length.
            for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
            {

                  
                    txtAttrNames[i].text = _equip.refEquipData.GetBasePropertyName(i);
                    HikeupString[i] = _equip.refEquipData.GetBasePropertyName(i);
                    // The current value uses the real star level and phase; the next-star value
                    // below uses level + 1 with phase 0.
                    int attrValue = (int)_equip.refEquipData.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, _equip.StarLv.Value,_equip.StarPhase.Value, _equip.UnlockSlotLevel);
                    txtAttrValues[i].text = string.Format( "+{0}", attrValue);
                    txtAttrValuesAfter[i].gameObject.SetActive(!(_equip.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar));//装备等级打到最大 不显示下个镶嵌属性
                if (_equip.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar)
                {
                    // The next level is capped at 15: star 7 gives 8. At max star this branch is
                    // skipped.
                    int nextlevel = Mathf.Clamp(_equip.StarLv.Value + 1, 0, 15);
                    int NextattrValue = (int)_equip.refEquipData.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, nextlevel,0, _equip.UnlockSlotLevel);
                    txtAttrValuesAfter[i].text = string.Format("+{0}", NextattrValue);
                    HikeupNum[i] = NextattrValue - attrValue;
                }
                

            }
            Go_Successrate.SetActive(!(_equip.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar));

            //阶层状态
            for (int i = 0; i < Go_PhaseList.Length; i++)
            {
                // Only the marker at index flat - 1 is active: with flat 3 only Go_Phase3 shows,
                // and a flat outside 1..5 shows none.
                Go_PhaseList[i].SetActive(i == Singleton<ItemManager>.Instance.flat - 1);
            }
            
            // Splits the level into a tier a and a count b of stars already raised in the current
            // row. Star 7 gives a = 1 and b = 2, so the first two icons use Icon_Star_Lv_2 and the
            // other three Icon_Star_Lv_1. The raised tier is capped at 3.
            int a = star / MAX_Star;
            int b = star % MAX_Star;
            for (int i = 0; i < MAX_Star; ++i)
            {
                string starstatu = i >= b ? (a.ToString()):(Mathf.Clamp((a + 1), 0, 3).ToString());
                RefIcon.SetSprite(StarOwner[i], string.Format("Icon_Star_Lv_{0}", starstatu));
            }
        
        }


        private void UpdateStarPhase(HeroEquip _equip)
        {
            // The bar fill is the phase divided by flat, with the phase clamped to 0..MAX_Star
            // first.
            int index = Mathf.Clamp(_equip.StarPhase.Value, 0, MAX_Star);
            float value = index / Singleton<ItemManager>.Instance.flat ;

            // After a star success the bar is driven full instead. The flag is cleared so this
            // applies to one call only, and reaching 1 then triggers the reset in OnUpdateTween.
            if (Singleton<ItemManager>.Instance.isEqustarSucceed)
            {
                value = 1;
                Singleton<ItemManager>.Instance.isEqustarSucceed = false;
            }

                // iTween calls OnUpdateTween on this object by name on each update of the 0.35 s
                // tween, which starts from the bar's current value.
                iTween.ValueTo(pgbPhase.gameObject, iTween.Hash("from", pgbPhase.value, "to", value, "time", 0.35f, "onupdate", "OnUpdateTween", "onupdatetarget", this.gameObject));
        }

        void OnUpdateTween(float _value)
        {
            pgbPhase.value = _value;
            // Reaching 1 starts Flyback, which empties the bar 0.3 s later.
            if (_value >= 1)
            {
                StartCoroutine("Flyback");
            }
        }

        IEnumerator Flyback()
        {
            yield return new WaitForSeconds(0.3f);
            pgbPhase.value = 0;

        }
        protected override void OnAfterOpen()
        {
            base.OnAfterOpen();
        }

        void InitInfo(HeroEquip _equip)
        {
            // A null equipment leaves the panel showing the previous item.
            if (_equip == null) return;

            RefUniformItem refItem = RefUniformItem.GetRefdata(_equip.refEquipData.ItemID);

            //装备名称
            txtEquipName.text = GameMessage.GetLang(refItem.Name);
            // The name colour is indexed by the item's UniformRefdata quality, while the
            // background and frame sprites use refItem.Quality.
            txtEquipName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];

            //装备图标
            RefIcon.SetSprite(imgEquipIcon, refItem.Icon);         
            RefIcon.SetSprite(imgEquipquality, string.Format("equipQualityBG_{0}", refItem.Quality));
            RefIcon.SetSprite(imgEquipQualityFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
            // Must be set before UpdateStar, which reads its attribute count.
            refEquip = _equip.refEquipData;

            // The slots are emptied, returning their values to the manager and zeroing the success
            // rate, before the new equipment is drawn.
            ClearSlot();
            UpdateStar(_equip);

            int index = Mathf.Clamp(_equip.StarPhase.Value, 0, MAX_Star);
            // Sets the bar directly, without the tween used by UpdateStarPhase.
            pgbPhase.value = index / Singleton<ItemManager>.Instance.flat;
        }
        void InitGen()
        {
             // Gen widgets get consecutive values starting at 16: the first gets 16, the second
             // 17, and so on for MAX_Gen entries.
             int num = 16;
            for (int i = 0; i < Singleton<ItemManager>.Instance.MAX_Gen; i++)
            {
                EquipGenItem[i].InitInfo(num);
                num++;
            }
           
        }

        void OnBtn_Upgrade()
        {
            // The single-upgrade button passes true for _isAuto, so a zero success rate blocks it.
            // The auto button passes false and skips that check.
            if (Prompt(btnUpgrade, true))
            {
                Singleton<ItemManager>.Instance.EquipAddStar();
            }

        }


        private bool Prompt(Button _button, bool _isAuto = false)
        {
            // The button ignores raycasts for 0.5 s before any check, so repeat clicks in that
            // time are dropped even when a check fails.
            UGUITool.IgnoreRaycast(_button.gameObject, 0.5f);
            // Checks run in order: max star, then gen availability, then (only when _isAuto is
            // set) a success rate that rounds to 0 or less, so 0.004 blocks. The first failing
            // check shows its tip and returns false.
            if (Singleton<ItemManager>.Instance.CurShowEquip.Value != null && Singleton<ItemManager>.Instance.CurShowEquip.Value.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlMax"),200);
                
                return false;
            }
            if (!Singleton<ItemManager>.Instance.IsHaveGen())
            {
                GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlStoneLack"), 200);
                return false;
            }
            if (System.Math.Round(Singleton<ItemManager>.Instance.StarFate.Value, 2) <= 0)
            {
                if (_isAuto)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlSuccessZero"), 200);
                    return false;
                }
            }
            return true;
        }

        void OnBtn_AutoUpgrade()
        {
            if (Prompt(btnAutoUpgrade,false))
            {
                // The slots are cleared before the manager runs its automatic upgrade, which also
                // sets the success rate back to 0.
                ClearSlot();
                Singleton<ItemManager>.Instance.AutoUpgrade();
            }

        }

        protected override void OnPreClose()
        {
            base.OnPreClose();
            // These removals and the four event unsubscriptions undo what OnPreOpen added.
            btnUpgrade.onClick.RemoveAllListeners();
            btnAutoUpgrade.onClick.RemoveAllListeners();
            Singleton<ItemManager>.Instance.FinishedStar -= UpdateStar;
            Singleton<ItemManager>.Instance.FinishedPhase -= UpdateStarPhase;

            Singleton<ItemManager>.Instance.EqustarSucceed -= StarSucceedEffect;
            Singleton<ItemManager>.Instance.EquPhaseSucceed -= PhaseSucceedEffect;
          
            // Slot values are returned and all effects stopped, so the next opening starts empty.
            ClearSlot();
            ClearEffect();
        }


        void ClearSlot()
        {
            for (int i = 0; i < MAX_Star; i++)
            { 
                // Each slot value goes back to the manager through UnloadGen, then the slot is set
                // to 0. The success rate is zeroed once after all five.
                Singleton<ItemManager>.Instance.UnloadGen(_EquipList[i].SlotItem.Value);
                _EquipList[i].SlotItem.Value = 0;
            }
            Singleton<ItemManager>.Instance.StarFate.Value = 0;
        }
        void ClearEffect()
        {

            // Stops the slot effects, the MAX_Gen gen widget effects, and the attribute glow
            // started by ChangeTip.
            for (int i = 0; i < MAX_Star; i++)
            {
                _EquipList[i].InitEffect();
            }

            for (int i = 0; i < Singleton<ItemManager>.Instance.MAX_Gen; i++)
            {
                EquipGenItem[i].StopEffect();
            }
            StopLightEffect();
        }

        void PhaseSucceedEffect()
        {
            // A phase success only runs the manager's star and phase refreshes, with no animation
            // here.
            Singleton<ItemManager>.Instance.RefreshStar();
            Singleton<ItemManager>.Instance.RefreshPhase();
        }
        /***************************************** 属性提升效果 *************************************************************/

        void Hikeup()//属性提升文本实例化
        {
            if (hikeup == null)
            {
                // Once an instance is held, it is reparented, scaled to 0.8, placed at an offset
                // from the equipment icon, filled with HikeupString and HikeupNum, and grown with
                // ScaleAdd.
                hikeup = Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Txt_Hikeup")) as GameObject;
            }
            hikeup.transform.SetParent(gameObject.transform);
            hikeup.transform.localScale = Vector3.one * 0.8f;
            Vector3 offset = new Vector3(3, 1, 0);
            hikeup.transform.position = imgEquipIcon.transform.position + offset;   
            hikeup.GetComponent<TxtHikeup>().Initinfo(HikeupString, HikeupNum);
            hikeup.SetActive(true);
            iTween.ScaleAdd(hikeup, hikeup.transform.localScale, 0.2f);
            // Started by name. HikeupMove waits 0.4 s, then shrinks the text to zero while moving
            // it.
            StartCoroutine("HikeupMove",hikeup);
        }
        IEnumerator HikeupMove(GameObject _hikeup)
        {
            yield return new WaitForSeconds(0.4f);
            iTween.ScaleTo(_hikeup, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "EaseType", iTween.EaseType.easeInBack));
            Vector3 Offset = new Vector3(0, 0.5f, 0);
            // Moves the text to just above the second attribute value. On completion iTween calls
            // AnimationEnd with the object, which destroys it.
            iTween.MoveTo(_hikeup, iTween.Hash("position", txtAttrValues[1].transform.position + Offset, "EaseType", iTween.EaseType.easeInBack, "time", 0.4f, "oncomplete", "AnimationEnd", "oncompletetarget", this.gameObject, "oncompleteparams", _hikeup));       
        }
        void AnimationEnd(GameObject _hikeup)
        {
            UnityEngineExtends.Destroy(_hikeup);
        }

        void ChangeTip()//更改状态文本
        {
            for (int i = 0; i < refEquip.BaseAttributeType.Count; i++)
            {
                txtAttrValues[i].gameObject.SetActive(true);
                // Each shown value label gets the glow effect that StopLightEffect later stops by
                // the same name, and it pops from 1.5 scale back to normal over 0.2 s.
                Singleton<SFXPlay>.Instance.PlayUIEffect(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4", 1, true, winInfo.windowType, 0);
                txtAttrValues[i].gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f) ;
                iTween.ScaleTo(txtAttrValues[i].gameObject, Vector3.one, 0.2f);
            }
        }
        void StopLightEffect()//关闭常驻特效
        {
            // Runs over the full label array, not just the equipment's attribute count.
            for (int i = 0; i < txtAttrValues.Length; ++i)
            {
                Singleton<SFXPlay>.Instance.Stop(txtAttrValues[i].gameObject, "E_UI_SoulCraftStrength_4");
            }
        }
        /***************************************** 动画效果 *************************************************************/

        private void StarSucceedEffect() 
        {
            // Raycasts stay off until the end of FlyToStar, about 2.4 s of waits (0.6 + 0.3 + 0.6
            // + 0.9), so input is blocked for the whole sequence.
            UIRootTwoD.Instance.ShutUpRaycaster();     
            StartCoroutine("FlyToStar");
        }
        IEnumerator FlyToStar()
        {
            //移动折线闪动
            Singleton<ItemManager>.Instance.RefreshPhase();
            yield return new WaitForSeconds(0.6f);
            //升阶图标闪烁
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_4", 1, true, winInfo.windowType, 0);
            //升阶效果 粒子
            FlyEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_5", 1, true, winInfo.windowType, 0);
            yield return new WaitForSeconds(0.3f);
            //升阶图标飞到starIcon上
            int star = Singleton<ItemManager>.Instance.CurShowEquip.Value.StarLv.Value % 5;
            star = star == 0 ? 4 : Mathf.Clamp(star - 1, 0, 4);
            iTween.MoveTo(FlyEffect, iTween.Hash("position", StarOwner[star].transform.position, "EaseType", iTween.EaseType.easeInBack, "time", 0.5f));
            yield return new WaitForSeconds(0.6f);
            //到达后没
            Singleton<SFXPlay>.Instance.Stop(imgEquipIcon.gameObject, "E_UI_EquipUpGrade_5");
            //starIcon闪烁
            Singleton<SFXPlay>.Instance.PlayUIEffect(StarOwner[star].gameObject, "E_UI_EquipUpGrade_6", 1, true, winInfo.windowType, 0);
            //属性提升  不改动Icon大小
            Hikeup();
            yield return new WaitForSeconds(0.9f);
            // The values flash and the manager refreshes the stars only after the pop-up has run
            // for 0.9 s.
            ChangeTip();
            Singleton<ItemManager>.Instance.RefreshStar();
            UIRootTwoD.Instance.OpenRaycaster();

        }
    }
