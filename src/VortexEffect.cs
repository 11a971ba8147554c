/*
 * Applies a vortex distortion to the camera image. Each rendered frame goes through
 * ImageEffects.RenderDistortion with this effect's material, angle, center and radius, and this
 * also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Vortex")]
public class VortexEffect : ImageEffectBase
{
	public UnityEngine.Vector2 radius = new UnityEngine.Vector2(0.4f, 0.4f);
	public float angle = 50f;
	public UnityEngine.Vector2 center = new UnityEngine.Vector2(0.5f, 0.5f);

	// Called by camera to apply image effect
	void OnRenderImage (UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination)
	{
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
