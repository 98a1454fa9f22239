using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 章节名、剧情点名、剧情对话
/// </summary>
public class StoryModeBiz : CatBizBase
{
	public List<int> storyIDList;
    public bool isInchapter;

    /// <summary>
    /// Initializes a new instance of the <see cref="StoryModeBiz"/> class.
    /// </summary>
    /// <param name="_storyIDList">The story id list.</param>
    /// <param name="_isInchapter">Whether the story is in a chapter.</param>
    public StoryModeBiz(List<int> _storyIDList, bool _isInchapter = true)
	{
		// Keeps the caller's list by reference, so later changes to it show here. isInchapter
		// defaults to true.
		storyIDList = _storyIDList;
        isInchapter = _isInchapter;
    }
}
