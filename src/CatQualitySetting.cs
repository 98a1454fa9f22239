using UnityEngine;

/// <summary>
/// The player's graphics quality, kept between runs: it picks the engine's quality level and the
/// distance the grass is drawn to. A device with nothing saved starts on High.
/// </summary>
public class CatQualitySetting : Singleton<CatQualitySetting>
{
    const string LocalKey_QualityLevel = "CatQualityLevel";

    // Grass drawing distance at Low, Med and High.
    static readonly float[] grassDetailDistance = { 0f, 40f, 80f };

    private QualityLevel level = QualityLevel.High;

    public void Init()
    {
        int saved = LocalSave.HasKey(LocalKey_QualityLevel) ? LocalSave.GetInt(LocalKey_QualityLevel) : (int)QualityLevel.High;
        SetQualityLevel((QualityLevel)Mathf.Clamp(saved, (int)QualityLevel.Low, (int)QualityLevel.High));
    }

    public QualityLevel GetQualityLevel()
    {
        return level;
    }

    /// <summary>
    /// Saves and applies the level; applying the current one again reapplies it to a newly loaded
    /// scene.
    /// </summary>
    public void SetQualityLevel(QualityLevel _level)
    {
        level = _level;
        LocalSave.SetInt(LocalKey_QualityLevel, (int)_level);
        QualitySettings.SetQualityLevel((int)_level, true);
    }

    public float GetGrassDetailDistance()
    {
        return grassDetailDistance[(int)level];
    }
}
