/// <summary>
/// The requests the game sends to the platform SDK, as the number leading the request string.
/// </summary>
public enum SDKAPIType
{
    SDKAPI_INIT = 1,
    SDKAPI_GET_URL,
    SDKAPI_GET_PLATFORM_INFO,
    SDKAPI_PAY_STORE,
    SDKAPI_UDID,
    SDKAPI_SHOW_MEM,
    SDKAPI_SHOW_MSG,
    SDKAPI_RE_START,
    SDKAPI_RUNNING_MEMORY,
    SDKAPI_CPU_INFO,
}

/// <summary>
/// What the SDK's login screen is opened for.
/// </summary>
public enum SdkLoginType
{
    User_Login = 1,
}

/// <summary>
/// Names for the platform a build talks to (the access type) and the platform it logs in through.
/// </summary>
public static class AccessPlatformType
{
    public const ThirdPlatformAccessType None = ThirdPlatformAccessType.None;
}

public static class LoginPlatformType
{
    public const ThirdPlatformAccessType None = ThirdPlatformAccessType.None;
}
