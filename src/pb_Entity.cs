/*
 * Hides the MeshRenderer of an object whose serialized entity type is Trigger or Collider when it
 * wakes. Other types and objects without a renderer are left untouched, and SetEntity changes the
 * type for later Awake calls.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("")]
public class pb_Entity : MonoBehaviour
{
	[SerializeField, HideInInspector]
	ProBuilder2.Common.EntityType _entityType;

	public ProBuilder2.Common.EntityType entityType
	{
		get { return _entityType; }
	}

	public void Awake()
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();

		if(!mr)
			return;

		switch (entityType)
		{
			case ProBuilder2.Common.EntityType.Trigger:
				mr.enabled = false;
				break;

			case ProBuilder2.Common.EntityType.Collider:
				mr.enabled = false;
				break;

			default:

				break;
		}
	}

	public void SetEntity(ProBuilder2.Common.EntityType t)
	{
		_entityType = t;
	}
}
