/*
 * Payload objects, each a CatBizBase, that carry guide data to windows: one wraps a parsed
 * GuideInfo, one holds only text, and the UGC one adds a dialog offset, a close callback, a
 * transform to highlight and an initially empty list of highlight objects.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class GameGuideBiz : CatBizBase
{
    public GuideInfo GuideInfo;

    public GameGuideBiz(GuideInfo _info)
    {
        this.GuideInfo = _info;
    }
}

public class NoviceGuideBiz : CatBizBase
{
	public string content;

    public NoviceGuideBiz(string _content)
    {
		content = _content;
    }
}

public class UGCGuideBiz : CatBizBase 
{
	public string content;
	public Vector2 offset;
	public UnityAction closeCallback;
	public Transform highLightComponent;
	public List<GameObject> highLightGoList = new List<GameObject>();

	public UGCGuideBiz(string _content, Vector2 _offset, UnityAction _callback, Transform _highLightComponent)
	{
		content = _content;
		offset = _offset;
		closeCallback = _callback;
		highLightComponent = _highLightComponent;
	}
}
