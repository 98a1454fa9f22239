/*
 * Lays out a string as a row of pooled Text and Image children under this node. DrawContent first
 * returns everything from the previous draw to the pool, then scans the string left to right.
 * Plain runs become Text items, and a short tag in angle brackets whose Face_ key exists in the
 * icon table becomes an Image. Each item is appended as the last sibling, so child order matches
 * the order in the string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图文混排的一行：普通文字与表情（&lt;xx&gt; 对应图标 Face_xx）依次排在本节点下，文字与表情都取自 SpriteTextPoolMgr 的对象池
/// </summary>
public class SpriteText : MonoBehaviour
{
    private List<Text> textList = new List<Text>();
    private List<Transform> spriteList = new List<Transform>();

    public void DrawContent(string _content)
    {
        // Recycling first leaves the lists holding only this draw's items, so calling DrawContent
        // again does not keep earlier children.
        ReycleSpriteText();

        int start = 0;
        while (start < _content.Length)
        {
            int open = _content.IndexOf('<', start);
            if (open == -1)
            {
                AddText(_content.Substring(start));
                break;
            }
            if (open > start)
            {
                AddText(_content.Substring(start, open - start));
                start = open;
                continue;
            }
            int close = _content.IndexOf('>', open);
            // A tag counts only if it spans at most four characters including both brackets, so
            // the name inside has at most two characters: <ab> passes and <abc> does not.
            if (close != -1 && close - open + 1 <= 4)
            {
                string faceKey = "Face_" + _content.Substring(open + 1, close - open - 1);
                // An icon row with an empty ID means there is no such face, and the tag falls
                // through to plain text.
                if (!string.IsNullOrEmpty(RefIcon.GetRefData(faceKey).ID))
                {
                    AddSprite(faceKey);
                    start = close + 1;
                    continue;
                }
            }
            // 不是表情的 '<' 按文字显示，直到下一个 '<'
            int next = _content.IndexOf('<', open + 1);
            int end = next == -1 ? _content.Length : next;
            AddText(_content.Substring(start, end - start));
            start = end;
        }
    }

    /// <summary>
    /// 把这一行用到的文字和表情都还给对象池
    /// </summary>
    public void ReycleSpriteText()
    {
        for (int i = 0; i < textList.Count; i++)
        {
            SpriteTextPoolMgr.RecycleNormalText(textList[i]);
        }
        textList.Clear();
        for (int i = 0; i < spriteList.Count; i++)
        {
            SpriteTextPoolMgr.RecycleSpriteText(spriteList[i]);
        }
        spriteList.Clear();
    }

    private void AddText(string _text)
    {
        Text text = SpriteTextPoolMgr.RequireNormalText();
        // When the pool returns nothing, the run is dropped and nothing is added for it.
        if (text == null)
        {
            return;
        }
        text.text = _text;
        Place(text.transform);
        textList.Add(text);
    }

    private void AddSprite(string _iconKey)
    {
        Transform sprite = SpriteTextPoolMgr.RequireSpriteText();
        if (sprite == null)
        {
            return;
        }
        Image image = sprite.GetComponent<Image>();
        if (image != null)
        {
            RefIcon.SetSprite(image, _iconKey);
        }
        Place(sprite);
        spriteList.Add(sprite);
    }

    private void Place(Transform _item)
    {
        _item.SetParent(transform, false);
        _item.localScale = Vector3.one;
        _item.SetAsLastSibling();
    }
}
