using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class UnityEngineExtends
    {
        /// <summary>
        /// Shows the icon of that id from the icon table.
        /// </summary>
        public static void SetSprite(this Image _image, string _iconId)
        {
            RefIcon.SetSprite(_image, _iconId);
        }
    }
}
