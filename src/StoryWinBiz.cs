/*
 * Holds a chapter list, a trigger flag that defaults to true, and an optional per-id map from
 * Emotion to AnimationClip, which stays null unless supplied.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryWinBiz: CatBizBase
{
    public bool IsOpenTrigger;
    public List<int> ChapterList;
    public Dictionary<int, Dictionary<Emotion, AnimationClip>> AnimationClipDict;

    public StoryWinBiz(List<int> _chapterList, bool _isOpenTrigger = true, Dictionary<int, Dictionary<Emotion, AnimationClip>> _AnimationClipDict = null)
    {
        ChapterList = _chapterList;
        IsOpenTrigger = _isOpenTrigger;
        AnimationClipDict = _AnimationClipDict;
    }
}
