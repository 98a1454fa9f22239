/*
 * Pushes inspector lighting values into global shader properties, render flare strength and the
 * master light's shadow strength. Start applies all of them once. Update writes only the fields
 * that differ from their cached copies and then refreshes the cache. SetShadowStrength and
 * ResetShadowStrength change the public ShadowStrength, so Update applies the change on the next
 * frame.
 */
using UnityEngine;

public class CityWeatherManager : SingletonMonoBehaviour<CityWeatherManager> {
	public Light MasterLight;
	public float TotalBrightness;
	public float LightBloom;
	public float FlareStrength;
	public float ShadowStrength;
	public float OceanReflection;
	public Color SelectedTint;

	private float __TotalBrightness;
	private float __LightBloom;
	private float __FlareStrength;
	private float __ShadowStrength;
	private float __OceanReflection;
	private Color __SelectedTint;

	void Start() {
		Shader.SetGlobalFloat("_CityBloom", LightBloom);
		Shader.SetGlobalFloat("_OceanReflection", OceanReflection);
		Shader.SetGlobalFloat("_TotalBrightness", TotalBrightness);
		RenderSettings.flareStrength = FlareStrength;
		if (MasterLight != null) {
			MasterLight.shadowStrength = ShadowStrength;
		}
		Shader.SetGlobalColor("_SelectedTint", SelectedTint);

		RefreshValue();

		// Gives ResetShadowStrength a baseline even if SetShadowStrength is never called.
		__oldStrength = ShadowStrength;
	}

	private void RefreshValue() {
		__TotalBrightness = TotalBrightness;
		__LightBloom = LightBloom;
		__FlareStrength = FlareStrength;
		__ShadowStrength = ShadowStrength;
		__OceanReflection = OceanReflection;
		__SelectedTint = SelectedTint;
	}

	private void Update() {
		if (__LightBloom != LightBloom) {
			Shader.SetGlobalFloat("_CityBloom", LightBloom);
		}
		if (__OceanReflection != OceanReflection) {
			Shader.SetGlobalFloat("_OceanReflection", OceanReflection);
		}
		if (__TotalBrightness != TotalBrightness) {
			Shader.SetGlobalFloat("_TotalBrightness", TotalBrightness);
		}
		if (__FlareStrength != FlareStrength) {
			RenderSettings.flareStrength = FlareStrength;
		}
		// With no light assigned the write is skipped, but RefreshValue still caches the new
		// value.
		if (MasterLight != null && __ShadowStrength != ShadowStrength) {
			MasterLight.shadowStrength = ShadowStrength;
		}
		if (__SelectedTint != SelectedTint) {
			Shader.SetGlobalColor("_SelectedTint", SelectedTint);
		}

		RefreshValue();
	}

    private float __oldStrength;
    public void SetShadowStrength( float _strength)
    {
        // Two Set calls in a row save the first override: from 1, Set(0.3) then Set(0.5) saves
        // 0.3, and Reset returns 0.3.
        __oldStrength = ShadowStrength;
        ShadowStrength = _strength;
    }

    public void ResetShadowStrength()
    {
        ShadowStrength = __oldStrength;
    }
	
}
