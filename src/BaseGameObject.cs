/*
 * Base MonoBehaviour for scene objects. Its Awake, Start, Update and FixedUpdate forward to
 * virtual hooks, so subclasses override OnInit, OnStart, OnUpdate and OnFixedUpdate rather than
 * the Unity messages. OnInit caches the capsule collider and character controller, and GetHeight
 * and GetRadius read them, scaled by the transform. The material effects share state:
 * InitRendererMat must run first to record the original material array and build the outline
 * array. Outline, ReplaceMaterial and the reset methods then swap these arrays onto the renderer,
 * and Outline and Blink_CO reapply the tint kept in nowR/nowG/nowB.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 所有游戏中的物体基类（包括玩家，地物竟，路人角等）
/// </summary>
public abstract class BaseGameObject : MonoBehaviour
{
    /// <summary>
    /// Not serialized by Unity, so every instance starts at 0 instead of an Inspector value.
    /// </summary>
    [System.NonSerialized]
    public int InstId = 0;
    /// <summary>
    /// First entry of the shared material array captured in InitRendererMat; ResetReplaceMaterial
    /// puts it back into slot 0.
    /// </summary>
    private Material originalMaterial = null;
    /// <summary>
    /// Non-null while a replacement is active; Outline returns early in that state and
    /// InReplaceMaterial reports it.
    /// </summary>
    private Material replaceMaterial;
    /// <summary>
    /// Shared materials captured at init; ReplaceMaterial and ResetReplaceMaterial write slot 0 of
    /// this same array, and ResetOutLineMaterials assigns it back to the renderer.
    /// </summary>
    private Material[] originalMaterialsList = null;
    /// <summary>
    /// 描边所用的材质
    /// </summary>
    private Material[] outLineMats;
    /// <summary>
    /// Must be set before InitRendererMat runs; if it is null there, no outline array is built.
    /// </summary>
    public Material OutlineMat { get; set; }

    public bool IsDestoryed { get; set; }


    public CharacterController Controller
    {
        get { return myController; }
    }
    /// <summary>
    /// Takes precedence over the controller in GetHeight and GetRadius.
    /// </summary>
    public CapsuleCollider BodyCollider { get; set; }
    protected CharacterController myController = null;

    /// <summary>
    /// 获取包围盒。
    /// </summary>
    /// <returns></returns>
    public Bounds GetBounds()
    {
        return new Bounds();
    }

    /// <summary>
    /// 获取高度。
    /// </summary>
    /// <returns></returns>
    public float GetHeight()
    {
        float result = 0;
        if (BodyCollider != null)
        {
            result = BodyCollider.height;
        }
        else if (myController != null)
        {
            result = myController.height;
        }

        // Example: a collider height of 2 with localScale.y 1.5 returns 3; with neither component
        // cached the result is 0.
        return result * transform.localScale.y;
    }

    /// <summary>
    /// 获取半径。
    /// </summary>
    /// <returns></returns>
    public float GetRadius()
    {
        float result = 0;
        if (BodyCollider != null)
        {
            result = BodyCollider.radius;
        }
        else if (myController != null)
        {
            result = myController.radius;
        }

        // Only the x scale is applied, so z scaling does not affect the radius.
        return result * transform.localScale.x;
    }

    /// <summary>
    /// 角色正方向
    /// </summary>
    public Vector3 Direction
    {
        get { return transform.forward; }
        set
        {
            // A zero vector has no facing, so instead of assigning it the rotation is reset to
            // identity.
            if (value != Vector3.zero)
                transform.forward = value;
            else
            {
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }
    }
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public string ModelName { get; set; }
    /// <summary>
    /// 添加组件。
    /// </summary>
    protected virtual void AddComponects()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected virtual void OnInit()
    {
        IsDestoryed = false;
        BodyCollider = GetComponent<CapsuleCollider>();
        myController = GetComponent<CharacterController>();
    }

    /// <summary>
    /// 开始
    /// </summary>
    protected void Awake()
    {
        // AddComponects runs before OnInit, so components it adds are found by the GetComponent
        // calls there.
        AddComponects();

        // OnInit runs only when CatGame.IsValid() returns true; otherwise the collider and
        // controller stay uncached and GetHeight/GetRadius return 0.
        if (CatGame.IsValid())
        {
            OnInit();
        }
    }

    protected virtual void OnStart()
    {
    }
    protected void Start()
    {
        OnStart();
    }

    /// <summary>
    /// 激活
    /// </summary>
    protected virtual void OnEnable()
    {
    }

    /// <summary>
    /// 逻辑更新
    /// </summary>
    protected virtual void OnUpdate()
    {
    }
    protected void Update()
    {
        OnUpdate();
    }

    protected virtual void OnFixedUpdate()
    {

    }
    protected void FixedUpdate()
    {
        OnFixedUpdate();
    }

    protected virtual void LateUpdate()
    {
    }

    /// <summary>
    /// 销毁对象
    /// </summary>
    public virtual void DestroyObject()
    {
        // The flag makes repeat calls do nothing; it is set even when gameObject is already gone.
        if (IsDestoryed == false)
        {
            if (gameObject != null)
            {
                // 停止声音播放。
                Singleton<SFXPlay>.Instance.Stop(gameObject);
                // 销毁物体。
                gameObject.Destroy();
            }

            IsDestoryed = true;
        }
    }


    /// <summary>
    /// 描边
    /// </summary>
    /// <param name="_duration">持续时间</param>
    public void Blink(float _duration)
    {
        // Stopping by name first keeps a single blink running, and a new call restarts it from the
        // beginning.
        StopCoroutine("Blink_CO");
        StartCoroutine("Blink_CO", _duration);
    }

    public void StopBlink()
    {
        StopCoroutine("Blink_CO");
        ResetOutLineMaterials();
    }


    protected IEnumerator Blink_CO(float _duration)
    {
        if (null == renderer)
        {
            yield break;
        }
        // Materials blink one after another, each for the full duration; outline materials are
        // skipped.
        foreach (Material _mat in renderer.materials)
        {
            if (_mat.name.Contains("Outline"))
                continue;
            float timer = 0f;
            while (timer <= _duration)
            {
                float ratio = timer / _duration;
                float _value = Mathf.Lerp(1f, 4f, ratio);
                // The pulse ramps from 1 to 4, e.g. 2.5 at half the duration. A channel whose tint
                // differs from 1 keeps its tint, so only untinted channels pulse.
                float r = nowR != 1 ? nowR : _value;
                float g = nowG != 1 ? nowG : _value;
                float b = nowB != 1 ? nowB : _value;
                _mat.SetVector("_echoRGBA", new Vector4(r, g, b, 1));
                timer += Time.deltaTime;
                yield return null;
            }

            // Each material ends on the stored tint.
            _mat.SetVector("_echoRGBA", new Vector4(nowR, nowG, nowB, 1));
        }
    }

    /// <summary>
    /// 重置所有材质为初始值
    /// </summary>
    public void ResetOutLineMaterials()
    {
        if (renderer != null)
        {
            renderer.materials = originalMaterialsList;
        }
    }

    /// <summary>
    /// 初始化该对象的材质
    /// </summary>
    protected void InitRendererMat()
    {
        if(renderer==null)
        {
            return;
        }

        //获取最原始的材质
        originalMaterialsList = renderer.sharedMaterials;
        originalMaterial = originalMaterialsList[0];

        if (null == OutlineMat)
        {
            return;
        }

        // The outline array is the shared materials with OutlineMat appended as the last slot.
        outLineMats = new Material[renderer.sharedMaterials.Length + 1];
        renderer.sharedMaterials.CopyTo(outLineMats, 0);
        outLineMats[renderer.sharedMaterials.Length] = OutlineMat;

        for (int i = 0; i < outLineMats.Length; ++i)
        {
            if (i == outLineMats.Length - 1) //描边用的材质
            {
                // The outline material gets queue 2448, one below the 2449 given to the originals,
                // so it draws before them.
                outLineMats[i].renderQueue = 2448;
            }
            else //原始的材质
            {
                outLineMats[i].renderQueue = 2449;
            }
        }
    }

    /// <summary>
    /// 设置该物体是否描边。
    /// </summary>
    /// <param name="_enable"></param>
    public void Outline(bool _enable)
    {
        if (null == renderer)
        {
            return;
        }
        //替换或模糊时 不描边和颜色设定
        if (replaceMaterial != null)
        {
            return;
        }

        if (_enable)
        {
            renderer.materials = outLineMats;
        }
        else
        {
            ResetOutLineMaterials();
        }

        // Assigning renderer.materials brings in a new material set, so a non-default tint is
        // written onto it again.
        if (nowR != 1 || nowG != 1 || nowB != 1)
        {
            foreach (Material _mat in renderer.materials)
            {
                _mat.SetVector("_echoRGBA", new Vector4(nowR, nowG, nowB, 1));
            }
        }

    }

    /// <summary>
    /// Current tint; 1,1,1 means untinted, and Outline and Blink_CO test for that value.
    /// </summary>
    private float nowR = 1f, nowG = 1f, nowB = 1f;
    /// <summary>
    /// 地面角色染色控制 可使用该方法改变角色替换大地图中角色的颜色
    /// </summary>
    /// <param name="_r"></param>
    /// <param name="_g"></param>
    /// <param name="_b"></param>
    public void ChangeColor(float _r, float _g, float _b)
    {
        if (null == renderer)
        {
            return;
        }

        foreach (Material _mat in renderer.materials)
        {
            _mat.SetVector("_echoRGBA", new Vector4(_r, _g, _b, 1));
        }

        // Stored so that Outline and Blink_CO can restore the tint after the materials change.
        nowR = _r;
        nowG = _g;
        nowB = _b;

    }


    /// <summary>
    /// 替换渲染材质
    /// </summary>
    /// <param name="_mat"></param>
    public void ReplaceMaterial(Material _mat)
    {
        replaceMaterial = _mat;
        // Overwrites slot 0 of the cached original array, so ResetOutLineMaterials also shows the
        // replacement until ResetReplaceMaterial runs.
        originalMaterialsList[0] = replaceMaterial;

        if (renderer != null)
        {
            renderer.materials = originalMaterialsList;
        }
    }

    /// <summary>
    /// 把渲染材质替换回第一个
    /// </summary>
    public void ResetReplaceMaterial()
    {
        if (null == renderer)
        {
            return;
        }
        replaceMaterial = null;
        originalMaterialsList[0] = originalMaterial;
        renderer.materials = originalMaterialsList;
    }

    public bool InReplaceMaterial()
    {
        return replaceMaterial != null;
    }

    /// <summary>
    /// 震动
    /// </summary>
    public void Shake()
    {
        StopCoroutine("StartShake");
        // Fixed 0.3 second shake, restarted if one is already running.
        StartCoroutine("StartShake", 0.3f);
    }

    private IEnumerator StartShake(float _duration)
    {
        float timer = 0f;
        Vector3 origin = transform.localPosition;
        while (timer <= _duration)
        {
            // Each frame offsets x and z by 0 to 0.2 units (Random.value divided by 5) from the
            // starting local position; the final line restores that position.
            transform.localPosition = origin + new Vector3(UnityEngine.Random.value / 5f, 0f, UnityEngine.Random.value / 5f);
            timer += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = origin;
    }

    /// <summary>
    /// 得到两个物体的半径之和。
    /// </summary>
    /// <param name="objA"></param>
    /// <param name="objB"></param>
    /// <returns></returns>
    public static float GetRadiusBetweenTowObj(BaseGameObject objA, BaseGameObject objB)
    {
        // Sum of both scaled radii; both arguments must be non-null.
        return (objA.GetRadius() + objB.GetRadius());
    }



}
