/*
 * Shows at most one of its cloud children at a time, moving it with the speed, direction and
 * bounds of a shared FrontCloudScrollRect. When the cloud leaves the bounds, every cloud is hidden
 * and reset to the shared start x, and the next index from the scroll rect's shuffled order picks
 * a new one. Clouds appear only once the tower's normalized height is above 0.05.
 */
using UnityEngine;

public class FrontCloudInfiniteItem : MonoBehaviour
{
    public Transform[] clouds;
    private Transform currentCloudTrans;
    public FrontCloudScrollRect cloudRect;

    void Start()
    {
        // Passing false keeps each cloud's placed x for the first pick.
        RefreshCloud(false);
    }

    void RefreshCloud(bool _resetPos=true)
    {
        for (int i = 0; i < clouds.Length; i++)
        {
            clouds[i].gameObject.SetActive(false);
            if (_resetPos)
            {
                clouds[i].localPosition = new Vector3(cloudRect.originX, clouds[i].localPosition.y, clouds[i].localPosition.z);
            }
        }

        currentCloudTrans = null;
        // At a normalized height of 0.05 or below, or with an index outside the array, no cloud is
        // shown and Update does nothing.
        if (cloudRect.TowerNormalizedHeight > 0.05)
        {
            var index = cloudRect.GetCloudIndex();

            if (index >= 0 && index < clouds.Length)
            {
                currentCloudTrans = clouds[index];
                currentCloudTrans.gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        if (currentCloudTrans != null)
        {
            UpdateCloud(currentCloudTrans);
        }
    }

    void UpdateCloud(Transform tr)
    {
        var deltaX = cloudRect.velocity * Time.deltaTime;
        // Uses the same step rule as CloudAnimation, with settings read from the shared scroll
        // rect.
        if (deltaX > 0.001f)
        {
            deltaX *= (int)cloudRect.direction;
        }

        var nextX = tr.localPosition.x + deltaX;
        if (nextX < cloudRect.left || nextX > cloudRect.right)
        {
            // Crossing a bound picks a new cloud and moves them all back to originX.
            RefreshCloud();
        }
        else
        {
            tr.localPosition = new Vector3(nextX, tr.localPosition.y, tr.localPosition.z);
        }
    }
}
