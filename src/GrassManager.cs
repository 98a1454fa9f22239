// 草地管理器：负责往shader中传递角色位置信息

using UnityEngine;

public class GrassManager : SingletonMonoBehaviour<GrassManager>
{
    public float GrassBendAmount;
    public float GrassBendDistance;

    //cache
    public Transform centerPoint;
    private float __detailDistance;

    /// <summary>
    /// Nine tracked transforms. A slot's index becomes the suffix of its shader vector name, so a
    /// character keeps one _ObjPos slot for as long as it is tracked.
    /// </summary>
    private Transform[] characterList = new Transform[9];

    protected override void Awake()
    {
        base.Awake();
        MsgSender.RegisterMsg(SendType.ActorCreate, OnActorCreate);
        MsgSender.RegisterMsg(SendType.ActorDead, OnActorDead);
    }

    void Start()
    {
        // The global bend values are pushed only once, at start, so later changes to these fields
        // do not reach the shader through this code.
        Shader.SetGlobalFloat("_BendDist", GrassBendAmount);
        Shader.SetGlobalFloat("_ObjRange", GrassBendDistance);

        __detailDistance = Singleton<CatQualitySetting>.Instance.GetGrassDetailDistance();
    }

    void FixedUpdate()
    {
        // Below high quality, the shader vectors and keywords are left as they were.
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() != QualityLevel.High)
        {
            return;
        }

        for (var i = 0; i < characterList.Length; ++i)
        {
            var tf = characterList[i];
            if (tf != null)
            {
                // 计算角色身上草地的弯曲幅度的偏移值
                Vector3 characterPositionOffset;
                float distance;

                var chP = tf.position;
                // The position is raised by one unit on y before it is sent.
                characterPositionOffset = new Vector3(chP.x, tf.position.y + 1, tf.position.z);

                // 性能优化：
                if (centerPoint == null && Singleton<PlayerMgr>.Instance != null && Singleton<PlayerMgr>.Instance.GetMainHero() != null)
                {
                    centerPoint = Singleton<PlayerMgr>.Instance.GetMainHero().transform;
                }
                if (centerPoint != null)
                {
                    distance = Vector3.Distance(centerPoint.transform.position, tf.position);
                    // Characters farther than the quality setting's grass detail distance are
                    // skipped, so their slot keeps the last value sent.
                    if (distance > __detailDistance)
                    {
                        continue;
                    }
                }
                

                Shader.SetGlobalVector(StringUtil.StringBuild("_ObjPos", i), characterPositionOffset);
            }

        }

        // The keyword is chosen from the array length: more than 8 selects BEND_9, 5 to 8 BEND_6,
        // 1 to 4 BEND_3, and 0 BEND_OFF, and each branch disables the other three.
        if (characterList.Length > 8)
        {
            Shader.DisableKeyword("BEND_OFF");
            Shader.DisableKeyword("BEND_3");
            Shader.DisableKeyword("BEND_6");
            Shader.EnableKeyword("BEND_9");
        }
        else if (characterList.Length > 4)
        {
            Shader.DisableKeyword("BEND_OFF");
            Shader.DisableKeyword("BEND_3");
            Shader.EnableKeyword("BEND_6");
            Shader.DisableKeyword("BEND_9");
        }
        else if (characterList.Length > 0)
        {
            Shader.DisableKeyword("BEND_OFF");
            Shader.EnableKeyword("BEND_3");
            Shader.DisableKeyword("BEND_6");
            Shader.DisableKeyword("BEND_9");
        }
        else
        {
            Shader.EnableKeyword("BEND_OFF");
            Shader.DisableKeyword("BEND_3");
            Shader.DisableKeyword("BEND_6");
            Shader.DisableKeyword("BEND_9");
        }
    }

    private void RestoreGrassPosition(int index)
    {
        // Zeroing the vector clears this slot's position in the shader.
        Shader.SetGlobalVector(StringUtil.StringBuild("_ObjPos", index), Vector3.zero);
    }

    private void OnActorCreate(params object[] _objs)
    {
        ActorInfo info = (ActorInfo)_objs[0];
        var tf = info.Actor.transform;
        // Takes the first empty slot; once all nine are in use, further actors are not tracked.
        for (var i = 0; i < characterList.Length; ++i)
        {
            if (characterList[i] == null)
            {
                characterList[i] = tf;
                break;
            }
        }
    }
    private void OnActorDead(params object[] _objs)
    {
        ActorInfo info = (ActorInfo)_objs[0];
        var tf = info.Actor.transform;
        for (var i = 0; i < characterList.Length; ++i)
        {
            // Matching is by transform reference; the slot is zeroed in the shader before it is
            // freed for reuse.
            if (characterList[i] == tf)
            {
                RestoreGrassPosition(i);
                characterList[i] = null;
                break;
            }
        }
    }
}
