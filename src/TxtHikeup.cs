/*
 * Fills up to three bonus labels, Txt_Hikeup_0 to Txt_Hikeup_2, with "name + value" text and hides
 * the unused ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class TxtHikeup : MonoBehaviour
{
    private Text[] txtHikeup = new Text[3];

    private void Awake()
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            string path = string.Format("Txt_Hikeup_{0}", i);
            txtHikeup[i] = UGUITool.GetChildControl<Text>(base.gameObject, path);
        }
    }

    public void Initinfo(string[] _name, int[] _num)
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            // Values of zero or less are hidden, as are missing ones, so names {A, B} with values
            // {5, 0} show "A + 5" and hide the other two labels. _name must be at least as long as
            // the values that are shown.
            if (i < _num.Length)
            {
                if (_num[i] > 0)
                {
                    txtHikeup[i].gameObject.SetActive(true);
                    txtHikeup[i].text = string.Format("{0} + {1}", _name[i], _num[i]);
                }
                else
                {
                    txtHikeup[i].gameObject.SetActive(false);
                }
            }
            else
            {
                txtHikeup[i].gameObject.SetActive(false);
            }
        }
    }

    public void Initinfo(string[] _name, string[] _num)
    {
        for (int i = 0; i < txtHikeup.Length; i++)
        {
            // The string overload shows every present value without testing its content.
            if (_num.Length > i)
            {
                txtHikeup[i].gameObject.SetActive(true);
                txtHikeup[i].text = string.Format("{0} + {1}", _name[i], _num[i]);
            }
            else
            {
                txtHikeup[i].gameObject.SetActive(false);
            }
        }
    }
}
