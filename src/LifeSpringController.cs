/*
 * Drives the life spring visuals from the building level and a resource amount. Start writes the
 * vertical mesh bounds of the water and falls objects into their materials. Each FixedUpdate then
 * sets particle emission and size and passes the amount to both shaders.
 */
using UnityEngine;

public class LifeSpringController : MonoBehaviour
{

    //属性

    public float _BuildingLevel;

    public ParticleSystem _Particles;
    public Transform _Water;
    public Transform _Falls;

    /// <summary>
    /// Range only limits the inspector slider; SetCurrentResourceAmount stores any value without
    /// clamping it.
    /// </summary>
    [Range(0, 1)]
    public float CurrentResourceAmount;

    //方法

    public void SetCurrentResourceAmount(float _amount)
    {
        CurrentResourceAmount = _amount;
    }

    void Start()
    {
        if (_Water != null)
        {
            // The lower bound is set 0.05 units below the mesh bottom.
            _Water.renderer.material.SetFloat("_MeshBoundsYmin", _Water.renderer.bounds.min.y - 0.05f);
        }

        if (_Water != null)
        {
            _Water.renderer.material.SetFloat("_MeshBoundsYmax", _Water.renderer.bounds.max.y);
        }

        if (_Falls != null)
        {
            _Falls.renderer.material.SetFloat("_MeshBoundsYmin", _Falls.renderer.bounds.min.y - 0.05f);
            _Falls.renderer.material.SetFloat("_MeshBoundsYmax", _Falls.renderer.bounds.max.y);
        }
    }



    void FixedUpdate()
    {
        // For example, level 3 and amount 0.5 give an emission rate of 3×0.5×8 + 0.5×4 = 14 and a
        // size of 0.004 + 0.0006 + 0.0015 = 0.0061.
        _Particles.emissionRate = _BuildingLevel * CurrentResourceAmount * 8 + CurrentResourceAmount * 4;
        _Particles.startSize = 0.004f + (_BuildingLevel * 0.0002f) + CurrentResourceAmount * 0.003f;

        if (_Water != null)
        {
            _Water.renderer.material.SetFloat("_ResourceAmount", CurrentResourceAmount);
        }

        if (_Falls != null)
        {
            _Falls.renderer.material.SetFloat("_ResourceAmount", CurrentResourceAmount);
        }
    }
}
