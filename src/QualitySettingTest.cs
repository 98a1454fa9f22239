/*
 * Runs in edit mode too, initializing CatQualitySetting on Awake only when CatGame.IsUnitTest
 * returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class QualitySettingTest : MonoBehaviour
{
    public QualityLevel qualityLevel;

    void Awake()
    {
        if (CatGame.IsUnitTest())
        {
            Singleton<CatQualitySetting>.Instance.Init();
        }
    }
}
