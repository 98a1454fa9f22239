/*
 * Represents one opponent's castle on the map. InitCastle decides whether the castle belongs to
 * the player's own team by comparing names, takes a camp-specific info bubble from
 * UGCCasteInfoBubbleMgr, and hooks the bubble's click to open either the defense or the attack
 * deployment window. Enabling and disabling the object shows or hides the bubble and subscribes or
 * unsubscribes the double-click message. Destruction returns the bubble to its pool under the
 * stored camp.
 */
using UnityEngine;

public class UGCCastle : MonoBehaviour
{
    private UGCSceneOpponentInfo mUGCOpponentInfo;

    private GameObject mGoEffect;

    private UGCBiz mUGCBiz;

    private float mOriginalPosY;

    UGCCasteInfoBubble bubble;

    Transform mountPoint;

    UGCCampAttr campAttr;

    int index = -1;

    bool castleLock;

    void Awake()
    {
        // Looked up by name among direct children, then handed to the bubble in InitCastle as its
        // anchor.
        mountPoint = transform.Find("MountPoint");
    }

    void OnEnable()
    {
        if ( bubble != null && bubble.gameObject.activeInHierarchy == false )
        {
            bubble.gameObject.SetActive(true);
        }

        castleLock = true;

        MsgSender.RegisterMsg(SendType.DoubleClick, OnDoubleClick);
    }

    void OnDisable()
    {
        if (bubble != null && bubble.gameObject.activeInHierarchy == true)
        {
            bubble.gameObject.SetActive(false);
        }

        castleLock = false;

        MsgSender.UnregisterMsg(SendType.DoubleClick, OnDoubleClick);
    }

    void OnDestroy()
    {
        if ( bubble != null )
        {
            UGCCasteInfoBubbleMgr.Reycle( bubble, campAttr );
        }
    }

    public void InitCastle(UGCSceneOpponentInfo info, UGCBiz biz, string _bubbleName = null)
    {
        mUGCOpponentInfo = info;
        mUGCBiz = biz;

        UGCMapModel mapInfo = PersistentMgr.Instance.GetInterface<UGCMapModel>();

        castleLock = false;

        if (mUGCOpponentInfo.mName.Equals(CharacterMgr.Instance.TeamName.Value))
        {
            campAttr = UGCCampAttr.owner;
        }
        else
        {
            campAttr = UGCCampAttr.enemy;
        }

        // The bubble is requested only once. Later InitCastle calls reuse it and only re-run the
        // naming, Init and click hookup below.
        if ( bubble == null )
        {
            bubble = UGCCasteInfoBubbleMgr.RequireUGCCastleInfoBubble( campAttr );
        }

        if (mUGCOpponentInfo.mName.Equals(CharacterMgr.Instance.TeamName.Value))
        {
            if (mGoEffect == null)
            {
                // The self-marker effect is created only for the player's own castle, and only
                // once per castle object.
                mGoEffect = SFXPlay.Instance.Play(this.gameObject, "E_Tile_Self_1", 1, true, false);
                mOriginalPosY = mGoEffect.transform.position.y;
            }

            // The own castle is locked while team level is below 11 and the guide is unfinished.
            // For example, level 10 with the guide pending passes castleLock true to the bubble.
            if (CharacterMgr.Instance.TeamLevel.Value < 11 && !mapInfo.IsGuideFinished)
            {
                castleLock = true;
            }

            if (!string.IsNullOrEmpty(_bubbleName))
            {
                bubble.gameObject.name = _bubbleName;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(_bubbleName))
            {
                bubble.gameObject.name = _bubbleName;
            }
        }

        bubble.Init( info.mTeamLevel, info.mName, mountPoint, Vector3.zero, castleLock );
        bubble.SetClickCallBack( OnClick );
    }
    

    void OnClick()
    {
        UGCMapModel mapInfo = PersistentMgr.Instance.GetInterface<UGCMapModel>();

        if (campAttr == UGCCampAttr.owner)
        {
            if (mapInfo.IsGuideFinished)
            {
                IMainCityData data = PersistentMgr.Instance.GetInterface<IMainCityData>();
                BuildingData buildData = data.GetBuildingData(BuildingType.FloatIsland);
                // Before the defense window opens, the map level on the opponent info is refreshed
                // from the FloatIsland building's current level.
                mUGCOpponentInfo.mMapLevel = buildData.level.Value;

                UGCBattlePrepareBiz biz = new UGCBattlePrepareBiz(campAttr, true, mUGCBiz, mUGCOpponentInfo);

                Singleton<UIWindowController>.Instance.OpenWindow("UGCDefenseDeployWin", biz);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("UGClevelprompt3"), 200, 1);
            }
        }
        else
        {

            // For an enemy castle the window opens only inside the callback passed to
            // RequestUGCOpponentDetail for this position id, not directly on click.
            mapInfo.RequestUGCOpponentDetail(
                mUGCOpponentInfo.mPosId,
                () =>
                {
                    UGCBattlePrepareBiz biz = new UGCBattlePrepareBiz(campAttr, true, mUGCBiz, mUGCOpponentInfo);

                    Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
                }
            );
        }
    }

    void OnDoubleClick(params object[] objs)
    {
        // Double-click is a message sent to every enabled castle, and only the own castle reacts
        // by asking UGCMapEnviroMgr to center on its position.
        if (mUGCOpponentInfo.mName == CharacterMgr.Instance.TeamName.Value)
        {
            SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.LookAtCastle(transform.position);
        }
    }
}
