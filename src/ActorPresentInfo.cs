/*
 * Plain data holder for per-actor presentation settings: transforms, renderers, colors, ghost
 * shader choice and turning values.
 */
using UnityEngine;

public class ActorPresentInfo : MonoBehaviour {
	public bool allowTurnInAttacking;
	public Transform mountPoint;
	public Transform hitPos;
	public Renderer bodyRender;
	public Renderer weaponRender;
	public Color splitColor;
	public GhostShader shaderType;
	public Color ghostColor;
	public float priorTargetAngle;
}
