/*
 * A single scroll item that caches an optional Button, Image and Text on its own GameObject. Every
 * frame it scales itself to the owning view's MedItemScale while within half a slot spacing of the
 * view's centre, and to 1 otherwise. endLessScrollView must be assigned, because Start and Update
 * read it without a check.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndLessScrollViewItem : MonoBehaviour
{
    public EndLessScrollView endLessScrollView;
    //当前滚动视图的每个节点，都继承于这个类
    [System.NonSerialized]
    public Button button;//按钮，调阅外部方法
    private Image imgIcon;
    private Text txtName;


	protected virtual void Awake ()
    {
        button = GetComponent<Button>();
        imgIcon = GetComponent<Image>();
        txtName = GetComponent<Text>();
    }

    protected virtual void Start()
    {
        AdjustScale();
    }

    protected virtual void Update()
    {
        AdjustScale();
    }

    public void SetIcon(string _spriteID)
    {
        // SetIcon and SetText do nothing when the matching component is absent.
        if (imgIcon == null)
            return;

        RefIcon.SetSprite(imgIcon, _spriteID);
    }

    public void SetText(string _text)
    {
        if (txtName == null)
            return;
        // Reactivates the text object, which may have been hidden before.
        txtName.gameObject.SetActive(true);
        txtName.text = _text;
    }

    //缩放节点(中心节点为MedItemScale，其余节点为1)
    private void AdjustScale()
    {
        switch (endLessScrollView.slideType)
        {
            case EndLessScrollView.SlideType.VERTICAL:
                // deltaY is half a spacing, so only an item within that distance of 0 gets the
                // centre scale. Example: with deltaY 66.7, an item at 50 is enlarged and one at
                // 133.3 is not.
                if (Mathf.Abs(transform.localPosition.y) >= endLessScrollView.deltaY)
                {
                    transform.localScale = Vector3.one;
                }
                else
                {
                    transform.localScale = new Vector3(endLessScrollView.MedItemScale, endLessScrollView.MedItemScale, 1f);
                }
                break;
            case EndLessScrollView.SlideType.HORIZONTAL:
                if (Mathf.Abs(transform.localPosition.x) >= endLessScrollView.deltaX)
                {
                    transform.localScale = Vector3.one;
                }
                else
                {
                    transform.localScale = new Vector3(endLessScrollView.MedItemScale, endLessScrollView.MedItemScale, 1f);
                }
                break;
            default:
                break;
        }
    }
}
