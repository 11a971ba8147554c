// Stand-ins for the rendering add-ons: WeaponTrail (melee trail mesh), ImageEffectBase and ImageEffects.RenderDistortion (standard image effects). No pixels: they keep the values they are given.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	public float time = 0.5f;
	public float desiredTime = 0.5f;

	private float m_transitionSpeed;
	private List<Vector3> m_points = new List<Vector3>();
	private List<float> m_pointTimes = new List<float>();

	public bool IsPlaying { get; private set; }
	public int PointCount { get { return m_points.Count; } }

	public void SetTime(float trailTime, float desiredTime, float fade)
	{
		time = trailTime;
		this.desiredTime = desiredTime;
		m_transitionSpeed = fade;
		if (time <= 0.0f)
			ClearTrail();
	}

	// Time grows from its current length to desiredTime over fadeInTime.
	public void StartTrail(float desiredTime, float fadeInTime)
	{
		this.desiredTime = desiredTime;
		IsPlaying = true;
		if (time != desiredTime && fadeInTime > 0.0f)
			m_transitionSpeed = Mathf.Abs(desiredTime - time) / fadeInTime;
		if (time <= 0.0f)
			time = 0.01f;
	}

	// Time shrinks to 0 over fadeTime; the points go with it.
	public void FadeOut(float fadeTime)
	{
		desiredTime = 0.0f;
		IsPlaying = false;
		if (time > 0.0f)
			m_transitionSpeed = fadeTime > 0.0f ? time / fadeTime : float.MaxValue;
	}

	public void ClearTrail()
	{
		m_points.Clear();
		m_pointTimes.Clear();
	}

	// Records the owner's position as a point made at itterateTime.
	public void Itterate(float itterateTime)
	{
		m_points.Add(transform.position);
		m_pointTimes.Add(itterateTime);
		DropOld(itterateTime);
	}

	public void UpdateTrail(float currentTime, float deltaTime)
	{
		if (time != desiredTime)
		{
			float step = m_transitionSpeed * deltaTime;
			time = Mathf.Abs(desiredTime - time) <= step ? desiredTime : time + Mathf.Sign(desiredTime - time) * step;
		}
		if (time <= 0.0f)
			ClearTrail();
		else
			DropOld(currentTime);
	}

	void DropOld(float now)
	{
		int count = 0;
		while (count < m_pointTimes.Count && m_pointTimes[count] < now - time)
			++count;
		m_points.RemoveRange(0, count);
		m_pointTimes.RemoveRange(0, count);
	}
}

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	private Material m_material;

	// Made from the shader on first use.
	public Material material
	{
		get
		{
			if (m_material == null)
				m_material = new Material(shader);
			return m_material;
		}
	}
}

public static class ImageEffects
{
	// The distortion parameters go on the material as its shader would read them.
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		material.SetFloat("_Angle", angle);
		material.SetFloat("_CenterX", center.x);
		material.SetFloat("_CenterY", center.y);
		material.SetFloat("_RadiusX", radius.x);
		material.SetFloat("_RadiusY", radius.y);
	}
}
