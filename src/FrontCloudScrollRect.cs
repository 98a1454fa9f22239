/*
 * Holds the motion settings that front cloud items share and lowers its own rect as
 * TowerNormalizedHeight rises. GetCloudIndex hands out a shuffled order of five indices one at a
 * time and reshuffles after each full pass.
 */
using UnityEngine;

public class FrontCloudScrollRect : MonoBehaviour
{
    public cloudDirection direction;
    public float velocity;
    public float left;
    public float right;
    public float TowerNormalizedHeight { get; set; }

    [System.NonSerialized]
    public float originX = 0f;

    private RectTransform rectTrans;
    private float frontCloudOriginY = 0;

    private int[] mShuffle = new int[] { 0, 1, 2, 3, 4 };
    /// <summary>
    /// Starting above the array length makes the first call shuffle before returning anything.
    /// </summary>
    private int index = 999;
    private Vector3 curVel = Vector3.zero;

    void Start()
    {
        if (direction == cloudDirection.FromLeft)
        {
            originX = left;
        }
        else if (direction == cloudDirection.FromRight)
        {
            originX = right;
        }
        rectTrans = transform as RectTransform;
        frontCloudOriginY = rectTrans.localPosition.y;
        // Reset to zero in Start; some other code must raise it for clouds to appear.
        TowerNormalizedHeight = 0f;
    }

    public int GetCloudIndex()
    {
        ++index;
        if (index >= mShuffle.Length)
        {
            mShuffle = CatMathUtil.ReturnShuffleValue(mShuffle);
            index = 0;
        }

        return mShuffle[index];
    }

    void Update()
    {
        UpdateTransform();
    }


    void UpdateTransform()
    {
        // The target y is the starting y minus the rect height times the normalized height. With a
        // start of 0, a height of 800 and 0.5, the target is -400. A target within 0.1 of zero
        // leaves the rect as it is.
        var addHeight = frontCloudOriginY - rectTrans.sizeDelta.y * TowerNormalizedHeight;
        if (Mathf.Abs(addHeight) < 0.1f)
        {
            return;
        }
        var nextPosition = new Vector3(rectTrans.localPosition.x, addHeight,rectTrans.localPosition.z);
        // Eases toward the target over about 0.1 seconds, with curVel carrying velocity between
        // frames.
        rectTrans.localPosition = Vector3.SmoothDamp(rectTrans.localPosition, nextPosition, ref curVel, 0.1f);
        
    }
}
