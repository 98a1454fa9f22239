using Xunit;

[Collection("PlayerLoop")]
public class SettingsTests
{
    // The quality chosen in the settings is saved, and the next start of the game reads it back
    // (with its grass distance); a device with nothing saved starts on High.
    [Fact]
    public void TheQualityChosenInTheSettingsIsKeptForTheNextStart()
    {
        CatQualitySetting now = new CatQualitySetting();
        now.Init();
        QualityLevel chosen = now.GetQualityLevel();
        try
        {
            now.SetQualityLevel(QualityLevel.Low);

            CatQualitySetting next = new CatQualitySetting();
            next.Init();
            Assert.Equal(QualityLevel.Low, next.GetQualityLevel());
            Assert.Equal(0f, next.GetGrassDetailDistance());

            next.SetQualityLevel(QualityLevel.Med);
            CatQualitySetting after = new CatQualitySetting();
            after.Init();
            Assert.Equal(QualityLevel.Med, after.GetQualityLevel());
            Assert.Equal(40f, after.GetGrassDetailDistance());
        }
        finally
        {
            now.SetQualityLevel(chosen);
        }
    }
}
