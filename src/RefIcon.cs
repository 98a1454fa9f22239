/*
 * Maps an icon id to an atlas and sprite name and applies the result to a UI Image. Lookups go
 * through RefDataMgr.Instance.icon rather than GetDataByKey. SetSprite first asks LocalAssetMgr
 * for the sprite, then falls back to a Resources path built from the atlas and sprite names. It
 * clears the image when the id has no row.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefIcon : CatConfigDataBase<RefIcon>
{
	
	[PrimaryKey] public string  ID;
	public string  SpriteName;
	public string  AtlasName;
	

	
	public static RefIcon GetRefData(string _id)
	{
		RefIcon data = null;
		RefDataMgr.Instance.icon.TryGetValue(_id, out data);
		if (data == null)
		{
			CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
			data = new RefIcon();
		}
		return data;
	}
	
	/// <summary>
	/// A null image or a null or empty id returns early and leaves the current sprite untouched; an
	/// unknown id clears it instead.
	/// </summary>
	public static void SetSprite(Image _image, string _id)
	{
		if (_image == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(_id))
		{
			return;
		}
		RefIcon refData = null;
		RefDataMgr.Instance.icon.TryGetValue(_id, out refData);
		
		if (refData != null)
		{
			_image.sprite = LocalAssetMgr.Instance.Load_UISprite(refData.AtlasName, refData.SpriteName, false);

            // The error is logged even when the Resources fallback finds the sprite. For example,
            // atlas Common and sprite btn load Game/ui/SpritePrefab/Common/btn.
            if (_image.sprite == null)
            {
                string spriteName = StringUtil.StringBuild(refData.AtlasName, "/", refData.SpriteName);
                _image.sprite = Resources.Load<Sprite>("Game/ui/SpritePrefab/" + spriteName);
                CatDebugger.LogError("sprite: " + spriteName + ", is not exist!");
            }
		}
		else
		{
			if (_id.Length > 0)
			{
				CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
			}
			_image.sprite = null;
		}
	}
	
	/// <summary>
	/// Uses the same lookup and fallback as the two-argument overload, but without the empty-id
	/// guard: an empty id with no row clears the sprite without logging. SetNativeSize runs
	/// afterwards whether or not a sprite was set.
	/// </summary>
	public static void SetSprite(Image _image, string _id, bool _setNative)
	{
		if (_image == null)
		{
			return;
		}
		RefIcon refData = null;
		RefDataMgr.Instance.icon.TryGetValue(_id, out refData);
		
		if (refData != null)
		{
            string spriteName = refData.AtlasName + "/" + refData.SpriteName;
			_image.sprite = LocalAssetMgr.Instance.Load_UISprite(refData.AtlasName, refData.SpriteName, false);

            if (_image.sprite == null)
            {
                _image.sprite = Resources.Load<Sprite>("Game/ui/SpritePrefab/" + spriteName);
                CatDebugger.LogError("sprite: " + spriteName + ", is not exist!");
            }
		}
		else
		{
			if (_id.Length > 0)
			{
				CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
			}
			_image.sprite = null;
		}
		if (_setNative)
		{
			_image.SetNativeSize();
		}
	}
}
