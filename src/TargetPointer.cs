using UnityEngine;

// Marker on the pitch where the user clicked in automatic control. The scene holds one pointer as
// the template (it hides itself); Create places a copy that removes itself after lifeTime seconds.
public class TargetPointer : MonoBehaviour
{
	static TargetPointer _template;
	static bool _creating;

	float _lifeTime;

	void Awake()
	{
		if (_creating) return;
		_template = this;
		gameObject.SetActive(false);
	}

	void Update()
	{
		_lifeTime -= Time.deltaTime;
		if (_lifeTime <= 0) Destroy(gameObject);
	}

	public static TargetPointer Create(Vector3 position, float lifeTime)
	{
		if (_template == null) return null;

		_creating = true;
		GameObject go = Instantiate(_template.gameObject);
		go.SetActive(true);
		_creating = false;

		TargetPointer pointer = go.GetComponent<TargetPointer>();
		pointer.transform.position = position;
		pointer._lifeTime = lifeTime;
		return pointer;
	}
}
