/*
 * A Text that sets its content, size and colour in one call and fixes overflow, so long text wraps
 * across the width and anything taller than the rect is cut off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBloodText : Text {

    /// <summary>
    /// 设置文本信息
    /// </summary>
    /// <param name="_text">文本内容</param>
    /// <param name="_fontSize">字号</param>
    /// <param name="_color">文字颜色</param>
    public void SetText(string _text,int _fontSize,Color _color) {
        this.text = _text;
        this.fontSize = _fontSize;
        this.color = _color;
        this.horizontalOverflow = HorizontalWrapMode.Wrap;
        this.verticalOverflow = VerticalWrapMode.Truncate;
    }
}
