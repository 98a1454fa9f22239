/*
 * Shifts the follow camera's target angles and distance, and hides or shows roof objects, when the
 * main hero walks into or out of a trigger volume. Entering blends the camera toward this area's
 * data over TimeIn. Leaving blends back to the manager's default area data over TimeOut, unless
 * the area is permanent. Both directions run the same coroutine, which reads the passType and
 * transitionTime fields that the trigger handler sets just before it, so those fields must be
 * assigned first. A static reference keeps only one area's camera coroutine running at a time, and
 * the manager's ID dictionary decides which areas respond.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 当玩家角色进入该环境物体范围时，渐变镜头至指定位置，并可隐藏屋顶
/// </summary>
public class EnvironmentArea : MonoBehaviour
{
    /// <summary>
    /// Static flag shared by every area: it turns true when a camera blend starts and false when
    /// the blend finishes or another area interrupts it.
    /// </summary>
    public static bool CameraRuning = false;

    //此环境区域的编号（必须从1开始进行编号）
    public int ID;

    /// <summary>
    /// Per-area settings. On entry its camera values are the blend target; on exit its TimeOut,
    /// CurveOut and roof flag still govern the blend back to the default area.
    /// </summary>
    public EnvironmentData areaData;

    //变化曲线信息
    static private exTimebasedCurveInfo m_LineCurveInfo;

    //类型
    private PassType passType;

    /// <summary>
    /// Direction of the current transition, set by whichever trigger callback fired; it picks
    /// CurveIn or CurveOut and the fade direction.
    /// </summary>
    public enum PassType
    {
        IN,
        OUT,
    }

    //主摄影机
    private OrbitFollowCameraCtrl MainCamera
    {
        // Caches OrbitFollowCameraCtrl.Instance after the first successful lookup; while none
        // exists it retries, logs a warning on each access and returns null.
        get
        {
            if (mainCamera == null)
            {
                mainCamera = OrbitFollowCameraCtrl.Instance;
                if (mainCamera == null)
                {
                    CatDebugger.LogWarning("Main Camera is not exist！");
                }
            }

            return mainCamera;
        }
    }
    private OrbitFollowCameraCtrl mainCamera;

    //当前正在移动镜头的区域
    private static EnvironmentArea cameraMover;

    /// <summary>
    /// Number of mesh/material pairs that every material loop walks by index; e.g. 5 renderers and
    /// 4 materials give 4, and the fifth renderer is left alone.
    /// </summary>
    private int minMeshMaterial;//可使用的Material与Mesh数量的最小值
    private float transitionTime;//变化持续时间
    /// <summary>
    /// Set once the first backup succeeds, so that repeated entries keep the originally assigned
    /// materials instead of backing up the fade materials.
    /// </summary>
    private bool hasBackupMaterial;//确定是否已经备份过材质球

    void Start()
    {
        // Empties any backup entries serialized with the data, so that indices in
        // backUpMaterialList line up with meshList from index 0.
        areaData.backUpMaterialList.Clear();
        //注：理论上Material数量和Meshrender数量应该一样，但由于一些美术制作上的问题，有可能不一样；而又一定要保证二者相对应，才能保证正常渐变效果，不正常时不执行后续代码
        minMeshMaterial = Mathf.Min(areaData.meshList.Count, areaData.materialList.Count);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the main hero triggers the area; any other Player is matched by instance id and
        // ignored.
        Player controller = other.GetComponent<Player>();
        if (controller == null)
        {
            return;
        }
        Player mainCtrler = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainCtrler == null)
        {
            return;
        }

        if (controller.InstId != mainCtrler.InstId)
        {
            return;
        }

        // The first trigger builds the manager lazily, which also assigns every non-default area
        // its ID, so the ID check below depends on this order.
        if (!Singleton<EnvironmentMgr>.Instance.inited)
        {
            Singleton<EnvironmentMgr>.Instance.Init();
        }

        // Areas missing from the dictionary, such as the default area or a OnceOnly area that was
        // already used, do nothing on entry.
        if (!Singleton<EnvironmentMgr>.Instance.allEnvArea.ContainsKey(ID))
        {
            return;
        }

        // Set before the blend starts because MoveCameraSlowly reads passType and transitionTime
        // from fields rather than taking them as arguments.
        passType = PassType.IN;
        transitionTime = areaData.TimeIn;
        if (areaData.AffectCamera)
        {
            StartCameraGradual(transitionTime, areaData);
        }
        if (areaData.AffectDissolve)
        {
            // Passing false deactivates the matching roof children.
            EnableRoof(this.transform, false);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Permanent areas keep their camera and roof state after the hero leaves.
        if (other.GetComponent<Player>() != Singleton<PlayerMgr>.Instance.GetMainHero() || areaData.IsPermanent)
        {
            return;
        }
        if (!Singleton<EnvironmentMgr>.Instance.allEnvArea.ContainsKey(ID))
        {
            return;
        }

        // Leaving restores the default area's camera values. Without a default area the whole exit
        // is ignored, including the roof restore and the OnceOnly removal.
        EnvironmentArea originalArea = Singleton<EnvironmentMgr>.Instance.originalEnvArea;
        if (originalArea == null)
        {
            return;
        }

        passType = PassType.OUT;
        // The blend back uses this area's TimeOut and CurveOut, not the default area's.
        transitionTime = areaData.TimeOut;
        if (originalArea.areaData.AffectCamera)
        {
            StartCameraGradual(transitionTime, originalArea.areaData);
        }
        if (areaData.AffectDissolve)
        {
            EnableRoof(this.transform, true);
        }

        if (areaData.OnceOnly)
        {
            // Removing the ID makes later entries and exits return early until the manager is
            // initialised again.
            Singleton<EnvironmentMgr>.Instance.allEnvArea.Remove(ID);
        }
    }

    //即刻应用数据
    public void ApplyDataDirectly(EnvironmentData _data)
    {
        // Writes the camera's destination values at once: CameraRotation.x goes to
        // destCameraRotUp, y to destCameraRotSide, and z is not read.
        MainCamera.destCameraRotUp = _data.CameraRotation.x;
        MainCamera.destCameraRotSide = _data.CameraRotation.y;
        MainCamera.destDistance = _data.CameraDistance;
    }

    //启动镜头移动协程
    public void StartCameraGradual(float _time, EnvironmentData _data)
    {
        // Stops the blend of whichever area owns the camera, which may be another instance, so
        // that two coroutines never write the destination values together; stopping by name works
        // because the coroutine was started by name.
        if (cameraMover != null)
        {
            cameraMover.StopCoroutine("MoveCameraSlowly");
            cameraMover = null;
            CameraRuning = false;
        }
        // A time below 0.00001 s snaps the camera instead of starting a coroutine and leaves
        // cameraMover null.
        if (_time < 0.00001f)
        {
            ApplyDataDirectly(_data);
        }
        else
        {
            StartCoroutine("MoveCameraSlowly",_data);
            cameraMover = this;
        }
    }
    //协程，缓慢将摄影机位置调整到指定位置
    private IEnumerator MoveCameraSlowly(EnvironmentData _data)
    {
        CameraRuning = true;
        float tempTime = transitionTime;

        //变化曲线数据
        exTimebasedCurve cameraCurve = new exTimebasedCurve();
        // The curve comes from this area's settings according to direction. A missing curve falls
        // back to the Linear asset from Resources, which is loaded once and shared by all areas
        // through the static field.
        switch (passType)
        {
            case PassType.IN:
                if (areaData.CurveIn != null)
                {
                    cameraCurve.data = areaData.CurveIn;
                }
                else
                {
                    if (m_LineCurveInfo == null)
                    {
                        m_LineCurveInfo = Resources.Load<exTimebasedCurveInfo>("Curves/Linear");
                    }
                    cameraCurve.data = m_LineCurveInfo;
                }
                break;
            case PassType.OUT:
                if (areaData.CurveOut != null)
                {
                    cameraCurve.data = areaData.CurveOut;
                }
                else
                {
                    if (m_LineCurveInfo == null)
                    {
                        m_LineCurveInfo = Resources.Load<exTimebasedCurveInfo>("Curves/Linear");
                    }
                    cameraCurve.data = m_LineCurveInfo;
                }
                break;
        }
        cameraCurve.Start(false, tempTime);

        float amount = 0.0f;

        //变化的初始数值
        float initialRotup = MainCamera.destCameraRotUp;
        float initialRotside = MainCamera.destCameraRotSide;
        float initialDistance = MainCamera.destDistance;

        //镜头需要变化的数值
        float diffRotup = _data.CameraRotation.x - MainCamera.destCameraRotUp;
        float diffRotside = _data.CameraRotation.y - MainCamera.destCameraRotSide;
        float diffDistance = _data.CameraDistance - MainCamera.destDistance;

        while (true)
        {
            //时间到
            if (cameraCurve.IsTimeUp())
            {
                break;
            }

            amount = cameraCurve.Step();

            MainCamera.destCameraRotUp = initialRotup + diffRotup * amount;
            MainCamera.destCameraRotSide = initialRotside + diffRotside * amount;
            MainCamera.destDistance = initialDistance + diffDistance * amount;

            yield return null;
        }

        CameraRuning = false;
    }

    //开启材质变化协程
    private void StartMaterialGradual()
    {
        // Restarts the fade by first stopping any fade already running under the same name.
        StopCoroutine("MaterialGradual");
        StartCoroutine("MaterialGradual");
    }

    //协程，使得材质渐变出现和消失
    private IEnumerator MaterialGradual()
    {
        // Entering swaps in the fade materials and lowers _Transparency from 1; leaving shows the
        // renderers and raises it from 0. For example, a transitionTime of 2 gives a speed of 0.5
        // per second, so after one second the value is 0.5.
        float Transparency = 0;
        float tempTime = transitionTime;
        float speed = 1 / tempTime;
        if (passType == PassType.IN)
        {
            Transparency = 1;
            BackupMaterial();
            ApplyMaterialDirectly();
        }
        else
        {
            Transparency = 0;
            EnableMeshrender(true);
        }

        while (tempTime > 0)
        {
            tempTime -= Time.deltaTime;
            if (passType == PassType.IN)
            {
                Transparency -= speed * Time.deltaTime;
            }
            else
            {
                Transparency += speed * Time.deltaTime;
            }

            for (int i = 0; i < minMeshMaterial; i++)
            {
                areaData.materialList[i].SetFloat("_Transparency", Transparency);
            }
            yield return null;
        }

        // After the fade, entering hides the renderers and leaving swaps the backed-up materials
        // back in.
        if (passType == PassType.IN)
        {
            EnableMeshrender(false);
        }
        else
        {
            RestoreMaterial();
        }
    }

    //直接应用在MeshRender中引用的材质球
    private void ApplyMaterialDirectly()
    {
        if (minMeshMaterial == 0)
        {
            CatDebugger.Log("缺少必备的Meshrender或Material对象，请检查相关设置！");
            return;
        }

        // Pairs renderers with fade materials by list index, which is why both lists are capped at
        // minMeshMaterial.
        for (int i = 0; i < minMeshMaterial; i++)
        {
            areaData.meshList[i].material = areaData.materialList[i];
        }      
    }

    //原本Meshrender中引用的材质球被副本备份
    private void BackupMaterial()
    {
        if (hasBackupMaterial)
        {
            return;
        }
        if (minMeshMaterial == 0)
        {
            CatDebugger.Log("缺少必备的Meshrender或Material对象，请检查相关设置！");
            return;
        }
        // Records each renderer's current material in index order, so RestoreMaterial can put it
        // back at the same index.
        for (int i = 0; i < minMeshMaterial; i++)
        {
            if (areaData.meshList[i].material == null)
            {
                areaData.backUpMaterialList.Add(null);
            }
            areaData.backUpMaterialList.Add(areaData.meshList[i].material);
        }
        hasBackupMaterial = true;
    }

    //各mesh引用的材质球还原为备份的材质球
    private void RestoreMaterial()
    {
        // Walks the length of the backup list and writes each entry to meshList at the same index.
        for (int i = 0; i < areaData.backUpMaterialList.Count; i++)
        {
            areaData.meshList[i].material = areaData.backUpMaterialList[i];
        }
    }

    //启用或禁用Meshrender
    private void EnableMeshrender(bool isEnable)
    {
        for (int i = 0; i < minMeshMaterial; i++)
        {
            areaData.meshList[i].renderer.enabled = isEnable;
        }
    }

    //启用或禁用Roof
    private void EnableRoof(Transform builderAreaTransfrom, bool isEnable)
    {
        // Only direct children are checked, by substring match on their names; deeper descendants
        // are left untouched.
        for (int i = 0; i < builderAreaTransfrom.childCount; i++)
        {
            GameObject childObj = builderAreaTransfrom.GetChild(i).gameObject;
            if (childObj.name.Contains("Roof_Tiles") || childObj.name.Contains("Roof_Frame") || childObj.name.Contains("combined1") || childObj.name.Contains("combined"))
            {
                childObj.SetActive(isEnable);
            }
        }
    }
}

/// <summary>
/// 区域信息类
/// </summary>
[Serializable]
public class EnvironmentData
{
    /// <summary>
    /// The manager treats an area with this flag as the default: it gets no ID, and it supplies the
    /// camera values used on exit and when a hero spawns.
    /// </summary>
    public bool IsOriginal;//是否是默认区域
    public bool IsPermanent; //是否是永久的

    /// <summary>
    /// Checked only on exit, where it removes the area's ID from the manager's dictionary.
    /// </summary>
    public bool OnceOnly; //使用一次后即删除

    //动画时间（0秒表示直接替换）
    public float TimeIn;
    /// <summary>
    /// Used when leaving, for the blend back to the default area's camera values.
    /// </summary>
    public float TimeOut; 

    //摄像机参数
    public bool AffectCamera;
    /// <summary>
    /// Only x and y are read.
    /// </summary>
    public Vector3 CameraRotation = Vector3.zero;
    public float CameraDistance;

    //淡出
    public bool AffectDissolve;
    public List<MeshRenderer> meshList = new List<MeshRenderer>();
    public List<Material> materialList = new List<Material>();
    /// <summary>
    /// Filled at runtime by BackupMaterial and cleared in Start, so any values set in the inspector
    /// are discarded.
    /// </summary>
    public List<Material> backUpMaterialList = new List<Material>();

    //渐变过程控制文件
    public exTimebasedCurveInfo CurveIn, CurveOut;
}
