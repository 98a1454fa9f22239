/*
 * Draws one value as a stack of coloured bars, each full bar worth maxValue / sliderCount, with
 * only the top one partly filled. Awake builds three images from the background's layout: fore
 * shows the fraction of the current bar, a half-transparent transition image trails behind after a
 * loss, and back shows the bar beneath. Init must follow Awake to set sprites and fills. SetValue
 * then animates curValue in a coroutine, and each whole bar crossed makes ChangeImage swap the
 * fore and back references. Ending at zero or at the maximum raises the events, and zero also
 * hides the images and may start post-effects.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultipleBar : MonoBehaviour
{

    public delegate void ValueChangeHandle();
    /// <summary>
    /// Raised when an increase ends within 0.00001 of maxValue.
    /// </summary>
    public event ValueChangeHandle ValueToMax;
    /// <summary>
    /// Raised when a decrease ends at exactly zero; OnAwake subscribes OnCurValueToZero to it.
    /// </summary>
    public event ValueChangeHandle ValueToMin;
    /// <summary>
    /// Raised when an increase starts from a value below 0.00001; OnAwake subscribes
    /// OnCurValueFromZero to it.
    /// </summary>
    public event ValueChangeHandle ValueFromMin;
    /// <summary>
    /// Read only while the bar is being built; OnAwake destroys this Image component after copying
    /// its layout and fill settings to the three generated images.
    /// </summary>
    public Image imageBG;            //背景图片

    /// <summary>
    /// 显示数值开关
    /// </summary>
    public bool isShowValue;

    /// <summary>
    /// 显示进度条余量开关
    /// </summary>
    public bool isShowBarSurplus;    //显示剩余进度条

    /// <summary>
    /// 是否开启时间减缓
    /// </summary>
    public bool isTimeSlow;

    /// <summary>
    /// 时间减缓持续时间
    /// </summary>
    public float timeSlowDuration;

    /// <summary>
    /// 时间减缓速率
    /// </summary>
    [Range(0, 1)]
    public float timeSlowAmount;

    /// <summary>
    /// 是否开始径向模糊效果
    /// </summary>
    public bool isRadialblur;

    /// <summary>
    /// 径向模糊持续时间
    /// </summary>
    public float radialblurDuration;

    /// <summary>
    /// 径向模糊大小
    /// </summary>
    [Range(0, 1)]
    public float radialblurAmount;

    /// <summary>
    /// 总血条数
    /// </summary>
    public int sliderCount;

    [HideInInspector]                                                  //隐藏序列化
    public string[] spriteIDs = new string[] { "BossBloodBar00", };    //精灵图片的id
    [HideInInspector]
    public float curValue = 100;                          //当前值
    [HideInInspector]
    public float maxValue = 100;                          //最大血量

    /// <summary>
    /// A drop of any size takes this many seconds, since ImageDecrease divides the difference by it
    /// to get the speed.
    /// </summary>
    public float reduceTime01 = 0.2f;                  //一阶段减少速度
    /// <summary>
    /// Seconds SlowMotionAnimation takes to shrink the trailing transition image to the new fill.
    /// </summary>
    public float reduceTime02 = 0.2f;                  //二阶段减少速度
    /// <summary>
    /// A rise of any size takes this many seconds in ImageIncrease.
    /// </summary>
    public float elongateTime01 = 0.2f;                 //增加速度
    public float elongateTime02 = 0.2f;

    // 使用额外的这些图片组建一个条槽

    private Image imageFore;                       //前景图片
    /// <summary>
    /// Drawn at half alpha; ImageDecrease leaves its fill alone, so the lost part stays visible
    /// until SlowMotionAnimation shrinks it.
    /// </summary>
    private Image imageTransition;                 //过渡图片
    private Image imageBack;                       //后景图片
    private Text txtValueDisplay;                  //血量数值显示
    private Text txtBarSurplus;                    //血量余剩数量显示

    private enum TransformationType                //血条变化效果类型
    {
        INCREASE,  //增加
        DECREASE,  //减少
    }

    private void Awake()
    {
        // Each path must exist under this object; otherwise Find returns null and the GetComponent
        // call throws.
        imageBG = transform.Find("MultipleImage/Img_BG").GetComponent<Image>();
        txtValueDisplay = transform.Find("Txt_ValueDisplay").GetComponent<Text>();
        txtBarSurplus = transform.Find("Txt_BarSurplus").GetComponent<Text>();
        // Needs imageBG from the line above, because the new images copy its settings.
        OnAwake();
    }

    protected void OnDisable()
    {
        // Stopped coroutines are not resumed, so curValue and the fills stay wherever the
        // animation was; the next SetValue or Init starts from there.
        StopAllCoroutines();
        Singleton<SFXPlay>.Instance.Stop(this.gameObject);
    }

    //传入血条图片 当前血量 最大血量
    public void Init(string[] _IDs, int _count, float _curValue, float _maxValue)
    {
        // Reactivated because OnCurValueToZero hides all three when the value reaches zero.
        imageFore.gameObject.SetActive(true);
        imageTransition.gameObject.SetActive(true);
        imageBack.gameObject.SetActive(true);
        // Stopping first keeps a running ImageDecrease or ImageIncrease from writing curValue and
        // fills after they are reset below.
        StopAllCoroutines();                 //变量重新赋值之前，停止所有协同
        spriteIDs = _IDs;                              //赋值精灵图片ID数组
        sliderCount = _count;                          //赋值血条数量
        curValue = _curValue;                          //赋值默认血条量
        maxValue = _maxValue;                          //赋值血条最大值
        //前景和过渡图片与血条数量一样
        RefIcon.SetSprite(imageFore, CalculateSpriteID(sliderCount));           //计算出前景图片的贴图ID根据血条当前数量
        RefIcon.SetSprite(imageTransition, CalculateSpriteID(sliderCount));     //计算出过渡图片的贴图ID根据血条当前数量
        imageTransition.color = new Color(imageTransition.color.r, imageTransition.color.g, imageTransition.color.b, 0.5f);//调节过渡图片的透明度
        //后置图片总比前景血条少一个，如果只有一个血条就直接隐藏后置图片
        if (_count <= 1)                               //如果当前为显示第一个血条
        {
            imageBack.gameObject.SetActive(false);     //隐藏后景图片
            isShowBarSurplus = false;                  //隐藏剩余血条量显示
        }
        else
        {
            RefIcon.SetSprite(imageBack, CalculateSpriteID(sliderCount - 1));   //计算出后景图片的贴图ID根据血条当前数量
        }
        // The small subtraction keeps a whole number of bars from reading as an empty top bar:
        // with maxValue 100, _count 3 and curValue 100 it gives 2.99999, so fill is about 1
        // instead of 3 - 3 = 0; curValue 50 gives 1.49999 and a fill of about 0.5. maxValue must
        // not be zero.
        float tempVal = curValue / maxValue * _count - 0.00001f;                //根据血条当前数量显示血量值（根据百分比算出血量值0.00001为小数点防止误差）
        imageFore.fillAmount = tempVal - (int)tempVal;                          //前景进度条为整数计算后的小数部分
        imageTransition.fillAmount = imageFore.fillAmount;                      //过渡进度条和前景进度条大小一样
        //血条余剩素值计算与显示
        if (isShowBarSurplus)                                                   //如果为显示剩余血条量
        {
            ShowSurplusBar(CalculateSurplusBar());                              //计算余剩血条数量并显示
            txtBarSurplus.gameObject.SetActive(true);                           //显示余剩血条文本
        }
        else
        {
            txtBarSurplus.gameObject.SetActive(false);                          //关闭余剩血条文本
        }
        //血量值显示
        if (isShowValue)                                                        //如果为显示血量值
        {
            ShowValue(curValue, maxValue);                                      //通过当前血量和最大血量显示
            txtValueDisplay.gameObject.SetActive(true);                         //显示血量值
        }
        else
        {
            txtValueDisplay.gameObject.SetActive(false);                        //关闭血量值显示
        }
    }

    //设置当前值，最大值
    public void SetValue(float _tarValue, float _maxValue)
    {
        if(this.gameObject == null)
        {
            return;
        }
        // StartCoroutine cannot run on an inactive object, so the call is dropped and curValue
        // keeps its old value.
        if(!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // maxValue changes at once, so the animation splits the value into bars by the new maximum
        // from its first frame.
        maxValue = _maxValue;
        // Clamping keeps the target within one full stack; a target equal to curValue starts
        // nothing.
        _tarValue = Mathf.Clamp(_tarValue, 0, _maxValue);
        if (_tarValue < curValue)
        {
            // Reactivated because reaching zero hides them.
            imageFore.gameObject.SetActive(true);
            imageTransition.gameObject.SetActive(true);
            // String-based StopCoroutine only stops coroutines started by name, which is why both
            // are started with strings; stopping both lets a new value interrupt an animation
            // going either way and continue from the current curValue.
            StopCoroutine("ImageDecrease");         //停止ImageDecrease减少血条协同
            StopCoroutine("ImageIncrease");         //停止ImageIncrease增加血条协同
            StartCoroutine("ImageDecrease", _tarValue);     //开始ImageDecrease减少血条协同
        }
        else if (_tarValue > curValue)
        {
            imageFore.gameObject.SetActive(true);
            imageTransition.gameObject.SetActive(true);
            StopCoroutine("ImageDecrease");  //停止ImageDecrease减少血条协同
            StopCoroutine("ImageIncrease");  //停止ImageIncrease增加血条协同
            StartCoroutine("ImageIncrease", _tarValue);  //开始ImageIncrease增加血条协同
        }
    }

    //组建血条进度条
    private void OnAwake()
    {
        // Generated at runtime; ChangeImage and OnCurValueFromZero later change their drawing
        // order with SetAsLastSibling.
        imageFore = UGUITool.CreatUIControl<Image>("Img_Fore");
        imageTransition = UGUITool.CreatUIControl<Image>("Img_Transition");
        imageBack = UGUITool.CreatUIControl<Image>("Img_Back");

        // All three layers take the background's rect placement and size, so they sit where the
        // background was.
        UGUITool.RectTransformCopy(imageBG.transform as RectTransform, imageBack.transform as RectTransform);              //拷贝背景图片大小属性到后置景血条
        UGUITool.RectTransformCopy(imageBG.transform as RectTransform, imageTransition.transform as RectTransform);        //拷贝背景图片大小属性到过渡血条
        UGUITool.RectTransformCopy(imageBG.transform as RectTransform, imageFore.transform as RectTransform);              //拷贝背景图片大小属性到前景血条

        // Fill settings are copied as well, so setting fillAmount on the new images fills them the
        // way the background was set up.
        imageFore.type = imageTransition.type = imageBack.type = imageBG.type;                                             //拷贝背景图片类型属性
        imageFore.fillMethod = imageTransition.fillMethod = imageBack.fillMethod = imageBG.fillMethod;                     //拷贝背景图片进度类型属性（垂直线性还是环形等）
        imageFore.fillOrigin = imageTransition.fillOrigin = imageBack.fillOrigin = imageBG.fillOrigin;                     //拷贝背景图片进度方向原点属性
        imageFore.fillClockwise = imageTransition.fillClockwise = imageBack.fillClockwise = imageBG.fillClockwise;         //拷贝背景图片进度方向属性

        // Destroys only the Image component, not its GameObject, once its settings have been
        // copied.
        Destroy(imageBG);                                                           //删除自身背景图片
        imageFore.gameObject.layer = gameObject.layer;               //设置前景图片层级
        imageTransition.gameObject.layer = gameObject.layer;         //设置过渡图片层级
        imageBack.gameObject.layer = gameObject.layer;               //设置后景图片层级

        // Handlers are attached here and removed in OnDestroy.
        ValueToMin += OnCurValueToZero;
        ValueFromMin += OnCurValueFromZero;
    }

    private void OnDestroy()
    {
        ValueToMin -= OnCurValueToZero;
        ValueFromMin -= OnCurValueFromZero;
    }

    private IEnumerator ImageDecrease(float _tarValue)
    {
        float tarValue = _tarValue;
        // The speed is chosen so the whole drop takes reduceTime01 seconds: from 100 to 40 with
        // 0.2 s gives 300 per second.
        float difference = Mathf.Abs(curValue - tarValue);      //计算当前值和即将变成的值的差值
        float reduceSpeed = difference / reduceTime01;              //计算出每秒值变化的大小

        while (curValue > tarValue)                                 //当前值大于即将变成的值
        {
            // Bar index before this frame's step, with the same 0.00001 offset as Init, so a full
            // bar still counts in the lower index.
            int preIntegerOfVal = Mathf.FloorToInt(curValue / maxValue * sliderCount - 0.00001f);         //获取变化前的值（将百分比转化为血条大小值并计算前一个变化前的整数）
            curValue -= reduceSpeed * Time.deltaTime;          //当前值随时间减少

            // Clamps the last frame's overshoot so the value lands exactly on the target.
            if (curValue < tarValue)                           //当前值小于tarValue时将当前值设置为tarValue防止跳过
            {
                curValue = tarValue;
            }
            float val = (curValue / maxValue * sliderCount);     //值转换为血条大小的值（当前百分比*血量最大值）
            val -= 0.00001f;
            // A cast truncates toward zero: at curValue 0, val is -0.00001 and this gives 0, so no
            // crossing is counted at the very end and OnCurValueToZero refreshes the count text
            // instead.
            int integerOfVal = (int)val;                       //血条大小的值的整数

            //实现进度满值改变自身色
            if (integerOfVal < preIntegerOfVal)               //如果整数变化小于变化前整数（变化前为2.4 目前为1.7减少七整数部分）
            {
                int dif = preIntegerOfVal - integerOfVal;     //提取整数差值
                for (int i = 0; i < dif; i++)                 //循环差值进行减少血条量改变图片Sprite
                {
                    ChangeImage(TransformationType.DECREASE);
                }
            }

            // Fore shows only the fraction of the current bar; the transition image keeps its old
            // fill and so shows what was lost.
            float decimalOfVal = val - integerOfVal;         //血条大小值减掉整数值得到血条小数部分值大小
            imageFore.fillAmount = decimalOfVal;                //将血条大小设置为血条小数部分值
            ShowValue((int)curValue, (int)maxValue);
            yield return null;
        }

        // After a partial loss the trailing image shrinks; only a drop ending at exactly zero
        // raises ValueToMin.
        if (curValue > 0)                                         //如果当前值大于0
        {
            StopCoroutine("SlowMotionAnimation");
            StartCoroutine("SlowMotionAnimation");
        }
        else if (ValueToMin != null)
        {
            ValueToMin();
        }
    }

    //后面的效果实现比较麻烦，使用协程方式实现慢动作（没用时间减缓协程方法实现慢动作血条为一个的血余量显示效果）
    private IEnumerator SlowMotionAnimation()
    {
        // The target fill for the transition is the fraction of the current bar, computed the same
        // way as in ImageDecrease.
        float val = (curValue / maxValue * sliderCount);
        val -= 0.00001f;
        int integerOfVal = Mathf.FloorToInt(val);
        float decimalOfVal = val - integerOfVal;

        float fillAmount = imageTransition.fillAmount;
        // A fill below the target means the transition trails a fresh bar, so it starts from full:
        // a transition at 0.2 with a target of 0.7 shrinks from 1 to 0.7.
        if (fillAmount < decimalOfVal)
        {
            fillAmount = 1;
        }
        float difference = Mathf.Abs(fillAmount - decimalOfVal);
        // The remaining gap always takes reduceTime02 seconds, whatever its size.
        float reduceSpeed = difference / reduceTime02;

        while (fillAmount > decimalOfVal)
        {
            fillAmount -= reduceSpeed * Time.deltaTime;
            if (fillAmount < decimalOfVal)
            {
                fillAmount = decimalOfVal;
            }
            imageTransition.fillAmount = fillAmount;

            yield return null;
        }
    }

    private IEnumerator ImageIncrease(float _tarValue)
    {
        // Rising from below 0.00001 counts as coming back from empty, so ValueFromMin reactivates
        // the images before the animation starts.
        if (curValue < 0.00001f)                 //如果当前值小于0.00001f
        {
            if (ValueFromMin != null)
            {
                ValueFromMin();
            }
        }
        float tarValue = _tarValue;
        float difference = Mathf.Abs(curValue - tarValue);
        float reduceSpeed = difference / elongateTime01;         //计算出每秒值变化的大小

        while (curValue < tarValue)                             //当前值小于即将变成的值
        {
            // At curValue 0 this floors -0.00001 to -1, so the first step above zero counts as
            // crossing into bar 0 and ChangeImage brings in the first bar.
            int preIntegerOfVal = Mathf.FloorToInt(curValue / maxValue * sliderCount - 0.00001f);     //获取变化前的值（将百分比转化为血条大小值并计算前一个变化前的整数）
            curValue += reduceSpeed * Time.deltaTime;           //当前值随时间增加

            if (curValue > tarValue)                        //当前值大于tarValue时将当前值设置为tarValue防止跳过
            {
                curValue = tarValue;
            }
            float val = (curValue / maxValue * sliderCount);  //值转换为血条大小的值（当前百分比/血量最大值）
            val -= 0.000001f;
            int integerOfVal = Mathf.FloorToInt(val);       //血条大小的值的整数

            //实现进度满值改变自身色
            if (integerOfVal > preIntegerOfVal)               //如果整数变化大于变化前整数（变化前为1.4 目前为4.7整数部分）
            {
                int dif = integerOfVal - preIntegerOfVal;        //提取整数差值
                for (int i = 0; i < dif; i++)                   //循环差值进行减少血条量改变图片Sprite
                {
                    ChangeImage(TransformationType.INCREASE);
                }
            }
            float decimalOfVal = (val - integerOfVal);         //血条大小减掉整数值得到血条小数部分值大小
            imageFore.fillAmount = decimalOfVal;                 //将血条大小设置为血条小数部分值
            ShowValue((int)curValue, (int)maxValue);

            yield return null;
        }
        // The 0.00001 tolerance counts a value just below maxValue as full.
        if (curValue - maxValue > -1f * 0.00001f)
        {
            if (ValueToMax != null)            //如果当前值大于大值
            {
                ValueToMax();
            }
        }
        // An increase has no trailing effect: the transition snaps to the fore fill once the
        // animation ends.
        imageTransition.fillAmount = imageFore.fillAmount;
    }

    private string CalculateSpriteID(int _count)         //计算精灵图片ID
    {
        string spriteID = null;

        // One bar left, or only one sprite, uses index 0.
        if (_count == 1 || spriteIDs.Length == 1)
        {
            return spriteIDs[0];
        }

        // Other counts cycle through indexes 1 to Length - 1, with a remainder of 0 mapping to the
        // last: with four ids, counts 2, 3, 4 and 5 give indexes 2, 3, 1 and 2.
        int surplusID = _count % (spriteIDs.Length - 1);
        surplusID = surplusID != 0 ? surplusID : (spriteIDs.Length - 1);
        spriteID = spriteIDs[surplusID];
        return spriteID;
    }

    private void ChangeImage(TransformationType _type)    //根据扣血或者加血进行血条的变化
    {
        // Uses the already updated curValue, so this is the bar count after the crossing.
        int surplusBar = CalculateSurplusBar();              //计算血条余剩
        ShowSurplusBar(surplusBar);
        // With nothing left, the transition is hidden and no swap happens.
        if (surplusBar == 0)                                   //如果血条余剩为0
        {
            imageTransition.gameObject.SetActive(false);       //则隐藏过渡图片
            return;
        }

        if (_type == TransformationType.DECREASE)            //如果改变类型为移除
        {
            // Moving transition and then back to the end of the sibling list makes back draw after
            // the others; back already shows the next bar and becomes fore after the swap below.
            imageTransition.transform.SetAsLastSibling();       //过渡图片移至最下
            imageBack.transform.SetAsLastSibling();              //后景图片移至最下
            // The old fore, about to become the back, is refilled and given the sprite of the bar
            // below; with one bar left it is emptied instead.
            imageFore.fillAmount = 1;                              //前景图片
            imageTransition.fillAmount = 1;                        //过渡图片
            //显示之前减少的血条,因为之前的已经隐藏起来了，所以要计算前面显示的图片
            //当还剩1时图片的显示为空
            if (surplusBar - 1 <= 0)
            {
                imageFore.fillAmount = 0;
            }
            else
            {
                RefIcon.SetSprite(imageFore, CalculateSpriteID(surplusBar - 1));            //计算前景图片的Sprite通过余剩血条数量
            }
        }
        else if (_type == TransformationType.INCREASE)       //如果改变类型为增加
        {
            // On increase the back, about to become the fore, is emptied, moved last and given the
            // sprite for the new bar count; the old fore becomes the back beneath it.
            imageBack.fillAmount = 0;                          //后置图片血量设置为0（血量增加，隐藏的后置血条不显示）
            imageTransition.fillAmount = 0;                    //过渡血条设置为0（不显示），启用物体进行后面的色性改变赋值
            imageTransition.transform.SetAsLastSibling();       //过渡的血条移至UI层级列表为最底层，使之在新的层级使用
            imageBack.transform.SetAsLastSibling();             //后置的血条移至UI层级列表为最底层，使之在新的层级使用
            // Back is hidden while only one bar exists, so it is shown again when a second bar
            // appears.
            if (surplusBar == 2)
            {
                imageBack.gameObject.SetActive(true);
            }
            RefIcon.SetSprite(imageBack, CalculateSpriteID(surplusBar));              //计算出后置的血条的图片赋值给后置图片血条。当前显示的血条赋值给上一个血条
        }

        // After the swap, imageFore names the layer that now holds the partial bar, which the
        // calling coroutine fills next.
        Image img = imageBack;
        imageBack = imageFore;
        imageFore = img;

        // The transition takes the new fore's override sprite so the trailing part matches the bar
        // it follows.
        imageTransition.overrideSprite = imageFore.overrideSprite;           //模块重载的精灵图等于当前血量Sprite
    }

    private int CalculateSurplusBar()   //计算血条余剩数
    {
        int surplus;
        // Exactly zero means no bars left; otherwise the Init offset is used and one is added for
        // the partial bar: 50 of 100 with 3 bars gives (int)1.49999 + 1 = 2, and 100 of 100 gives
        // 3.
        if (curValue == 0)                                                         //如果当前值为0
        {
            surplus = 0;
        }
        else
        {
            surplus = (int)(curValue / maxValue * sliderCount - 0.00001f) + 1;     //计算余剩血量（当前值/最大值*血条数量数）加1
        }

        return surplus;
    }

    //显示血条剩余量
    private void ShowSurplusBar(int _count)
    {
        if (isShowBarSurplus)
        {
            // Shown as a multiplier sign followed by the count, for example ×2.
            txtBarSurplus.text = StringUtil.StringBuild("×", _count);
        }
    }

    //显示血条信息
    private void ShowValue(float _curValue, float _maxValue)
    {
        if (isShowValue)
        {
            // Both values are truncated to whole numbers before display.
            txtValueDisplay.text = StringUtil.StringBuild((int)_curValue, "/", (int)_maxValue);
        }
    }

    private void OnCurValueToZero()
    {
        // ImageDecrease counts no crossing at zero, so the count text is refreshed here and shows
        // 0.
        ShowSurplusBar(CalculateSurplusBar());
        imageFore.gameObject.SetActive(false);
        imageTransition.gameObject.SetActive(false);
        imageBack.gameObject.SetActive(false);

        // Each post-effect runs only when enabled on this bar; the start methods add further
        // guards.
        if (isTimeSlow)
        {
            StartTimeSlow();
        }

        if (isRadialblur)
        {
            StartRadialBlur();
        }
    }

    private void OnCurValueFromZero()
    {
        // Runs before ImageIncrease takes its first step, so curValue is still near zero and the
        // count shows 0.
        ShowSurplusBar(CalculateSurplusBar());               //显示余剩血条数量
        imageFore.gameObject.SetActive(true);                //显示前景图片
        imageTransition.gameObject.SetActive(true);          //显示过渡图片
        imageBack.gameObject.SetActive(true);                //显示后景图片
        // Fore is moved last, so it draws above the transition, which draws above the back.
        imageTransition.transform.SetAsLastSibling();        //过渡血条移至底层级
        imageFore.transform.SetAsLastSibling();              //前景血条移至底层级
    }

    private void StartTimeSlow()
    {
        // Skipped in online play, and also when no PostEffect instance exists.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            if (SingletonMonoBehaviour<PostEffect>.Instance)
            {
                SingletonMonoBehaviour<PostEffect>.Instance.DO_TimeSlow(timeSlowDuration, timeSlowAmount);
            }
        }
    }

    private void StartRadialBlur()
    {
        // Uses the same guards as StartTimeSlow.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            if (SingletonMonoBehaviour<PostEffect>.Instance)
            {
                SingletonMonoBehaviour<PostEffect>.Instance.DO_RadialBlur(radialblurDuration, radialblurAmount);
            }
        }
    }
}
