/// <summary>
/// Platform ids grouped in blocks of 1000: each region marker is a multiple of 1000, and its
/// platforms count up from one above it.
/// </summary>
public enum ThirdPlatformAccessType
{
    None = 0,

///////////////////////////
	zh_CN_REGION = 1000,
	
	MechanistForIOS = 1001,
	MechanistForAOS = 1002,
	SDKForIOS = 1003,

///////////////////////////
	zh_TW_REGION = 2000,
	
	/// <summary>
	/// Integer division by 1000 maps an entry to its block, so 2001 / 1000 = 2 matches zh_TW_REGION
	/// at 2000.
	/// </summary>
	TWJalriZoForAOS = 2001,


///////////////////////////
	ko_KR_REGION = 3000,

///////////////////////////
	jp_JP_REGION = 4000,

//////////////////////////
	ru_RU_REGION = 5000,

    RUAppStoreForIOS = 5001,
    RUGoogleForAOS = 5002,
    
    
//////////////////////////
    phl_REGION = 6000,

    PHLAppStoreForIOS = 6001,
    PHLAppStoreTestForIOS = 6002,   //测试包 外服屏蔽中国sdk！
    PHLGoogleForAOS = 6003,
    
//////////////////////////
	EN_REGION = 7000,

    DranoNexAppStoreForIOS = 7001,
    DranoNexGoogleForAOS = 7002
}
