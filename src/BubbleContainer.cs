/*
 * Keeps a list of bubble objects and turns them all on or off together. ShowBubble activates every
 * listed object inside a coroutine that then waits one frame, and HideBubble deactivates them at
 * once. AddBubble does not check for duplicates, and RemoveBubble drops only the first match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BubbleContainer : MonoBehaviour {

    private List<GameObject> bubbleGameObjectList = new List<GameObject>();

    public void AddBubble(GameObject _gameObject)
    {
        bubbleGameObjectList.Add(_gameObject);
    }

    public void RemoveBubble(GameObject _gameObject)
    {
        bubbleGameObjectList.Remove(_gameObject);
    }

    public void ShowBubble()
    {
        StartCoroutine(Co_ShowBubble());
    }

    IEnumerator Co_ShowBubble()
    {
        for (int i = 0; i < bubbleGameObjectList.Count;i++)
        {
            bubbleGameObjectList[i].SetActive(true);
        }
        yield return null;
    }

    public void HideBubble()
    {
        for (int i = 0; i < bubbleGameObjectList.Count; i++)
        {
            bubbleGameObjectList[i].SetActive(false);
        }
    }
}
