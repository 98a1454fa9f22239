/*
 * Shows one buff icon above a unit. Init looks up the buff's reference data, records its id and
 * sets the icon on the Image that Awake caches, and Reycle hands the control back to
 * HeadUpBuffCtrlMgr's pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadUpBuffCtrl : MonoBehaviour {

    public int BuffId
    {
        get;
        private set;
    }

    private Image imgIcon;

	public void Init(int _buffId)
	{
		RefBuffInfo refInfo = RefBuffInfo.GetRefData(_buffId);
        // BuffId comes from the reference record, not from the argument.
        BuffId = refInfo.Id;
		RefIcon.SetSprite(imgIcon, refInfo.IconId);
	}

    public void Reycle()
    {
        HeadUpBuffCtrlMgr.ReycleHeadUpBuffCtrl(this);
    }

    void Awake()
    {
		imgIcon = transform.GetComponent<Image>();
    }

}
