using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带表情的文本：内容里的表情标记（如 "&lt;01&gt;"，对应图标 "Face_01"）画成图片，其余照常显示为文字。
/// </summary>
public class SpriteText : Text
{
    private List<Transform> m_spriteList = new List<Transform>();

    /// <summary>
    /// 表情标记在文字里换成同宽的空格，表情图片按前面文字的宽度摆在它的位置上。
    /// </summary>
    public void DrawContent(string _content)
    {
        ReycleSpriteText();
        System.Text.StringBuilder l_text = new System.Text.StringBuilder();
        float l_width = 0f;
        int i = 0;
        while (i < _content.Length)
        {
            if (_content[i] == '<')
            {
                int l_end = _content.IndexOf('>', i);
                if (l_end != -1)
                {
                    string l_faceId = "Face_" + _content.Substring(i + 1, l_end - i - 1);
                    if (l_end - i + 1 <= 4 && !string.IsNullOrEmpty(RefIcon.GetRefData(l_faceId).ID))
                    {
                        Transform l_sprite = SpriteTextPoolMgr.RequireSpriteText();
                        l_sprite.SetParent(transform, false);
                        l_sprite.localPosition = new Vector3(l_width, 0f, 0f);
                        RefIcon.SetSprite(l_sprite.GetComponent<Image>(), l_faceId);
                        m_spriteList.Add(l_sprite);

                        // 表情占一个字号的宽度
                        float l_spaceWidth = CharWidth(' ');
                        int l_spaces = l_spaceWidth > 0f ? Mathf.CeilToInt(fontSize / l_spaceWidth) : 1;
                        l_text.Append(' ', l_spaces);
                        l_width += l_spaces * l_spaceWidth;
                        i = l_end + 1;
                        continue;
                    }
                }
            }
            l_text.Append(_content[i]);
            l_width += CharWidth(_content[i]);
            i++;
        }
        text = l_text.ToString();
    }

    /// <summary>
    /// 回收表情图片并清空文字，复用前调用。
    /// </summary>
    public void ReycleSpriteText()
    {
        for (int i = 0; i < m_spriteList.Count; i++)
        {
            SpriteTextPoolMgr.RecycleSpriteText(m_spriteList[i]);
        }
        m_spriteList.Clear();
        text = string.Empty;
    }

    private float CharWidth(char _ch)
    {
        CharacterInfo l_info;
        font.RequestCharactersInTexture(_ch.ToString(), fontSize, FontStyle.Normal);
        font.GetCharacterInfo(_ch, out l_info, fontSize);
        return l_info.width;
    }
}
