/*
 * Shows the first N star images under this object and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarCountCtrl : MonoBehaviour {

	private int mStarNum = 0;
	private List<GameObject> mGoStars = new List<GameObject>();
	
	public void ShowStar(int num)
	{
		mStarNum = num;
		ShowStarInfo();
	}

	// Use this for initialization
	void Awake () 
	{
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Expects children named Img_Star1 to Img_StarN, one per child; a missing name makes
            // Find return null and the .gameObject access throw.
            mGoStars.Add(transform.Find(string.Format("Img_Star{0}",i+1)).gameObject);
        }
        ShowStarInfo();
	}
	private void ShowStarInfo()
	{
		// For example, 3 stars with 5 children activates indices 0–2 and hides 3–4; a negative
		// count hides all.
		int StarMaxCount = Mathf.Min(mStarNum, transform.childCount);
		int i = 0;
		for(i = 0; i < StarMaxCount; ++i)
		{
			mGoStars[i].SetActive(true);
		}
		for(; i < transform.childCount; ++i)
		{
			mGoStars[i].SetActive(false);
		}
	}
}
