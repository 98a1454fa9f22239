using System;

/// <summary>
/// The client's build settings: its version and build time, the default language, and the web
/// address the jump links open (GAME_WEB_URL, else this machine).
/// </summary>
public class Config
{
    private static Config s_config;

    public string version = "1.0.0";

    public string ClientTime = string.Empty;

    public string LanguageType = "EN";

    public string PHP_Jump_URL = Environment.GetEnvironmentVariable("GAME_WEB_URL") ?? "http://127.0.0.1/";

    public static Config GetConfig()
    {
        if (s_config == null)
        {
            s_config = new Config();
        }
        return s_config;
    }
}
