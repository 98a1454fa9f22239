/*
 * Drives a row of star icons found among this object's children at Awake. SetMaxStarLevel shows
 * only the first N star slots, and SetStarLevel fills the first N slots with an icon and empties
 * the rest.
 */
using UnityEngine;

public class StarLevelControl : MonoBehaviour
{
    private IconAndFrame[] starSet;

    void Awake()
    {
        // Stars come back in hierarchy order, so sibling order decides which stars count first.
        starSet = this.GetComponentsInChildren<IconAndFrame>();
    }

    public void SetStarLevel(int _starLevel)
    {
        for (int i = 0; i < starSet.Length; i++)
        {
            if (i < _starLevel)
            {
                starSet[i].ShowIcon();
            }
            else
            {
                starSet[i].HideIcon();
            }
        }
    }

    public void SetMaxStarLevel(int _maxStarLevel)
    {
        for (int i = 0; i < starSet.Length; i++)
        {
            if (i >= _maxStarLevel)
            {
                starSet[i].gameObject.SetActive(false);
            }
            else
            {
                starSet[i].gameObject.SetActive(true);
            }
        }
    }
}
