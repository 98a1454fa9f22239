/// <summary>
/// Contract of fifteen platform calls, eight of which take a string; some return an int and one
/// returns a string.
/// </summary>
public interface ThirdPlatformInterface
{
    int processSDKVersionUpdate();

    void processSDKLogin(string _loginCallBack);

    void processSDKReLogin(int isSwitchAccount);

    void processGameRetureLoginScreen();

    void processEnterGame(string accountMSG);

    int processGameLogout();

    int getSDKUserCenterAmount();

    void processSDKUserCenterForIndex(int index);

    /// <summary>
    /// Takes the same string parameter as processPlatformPay but returns an int.
    /// </summary>
    int getIsOpenPlatformScreen(string payMSG);

    void processPlatformPay(string payMSG);

    void processExitGame();

    void statisticalInterface(string statisticalMSG);

    void getSDKConfig(string content);

    string getSDKConfigInfo(string content);

    void pushLocalNotification(string content);
}
