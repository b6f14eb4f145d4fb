using UnityEngine;

// One recorded pose: players keep their animation frame, the ball its glow and the camera its field
// of view.
public class TransformKeyFrame
{
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 rotation2;
	public Anim anim;
	public float animTime;
	public bool showEffect;
	public float fieldOfView;

	public TransformKeyFrame(Vector3 position, Vector3 rotation, Vector3 rotation2, Anim anim, float animTime)
	{
		this.position = position;
		this.rotation = rotation;
		this.rotation2 = rotation2;
		this.anim = anim;
		this.animTime = animTime;
	}

	public TransformKeyFrame(Vector3 position, Vector3 rotation, Vector3 rotation2, bool showEffect)
	{
		this.position = position;
		this.rotation = rotation;
		this.rotation2 = rotation2;
		this.showEffect = showEffect;
	}

	public TransformKeyFrame(Vector3 position, Vector3 rotation, float fieldOfView)
	{
		this.position = position;
		this.rotation = rotation;
		this.fieldOfView = fieldOfView;
	}
}
