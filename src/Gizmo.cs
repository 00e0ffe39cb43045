/*
 * Draws a wire sphere of radius gizmoSize in gizmoColor at this object's position.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour
{
	public float gizmoSize = 0.3f;
	public Color gizmoColor = Color.yellow;

	void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.DrawWireSphere(transform.position, gizmoSize);
	}
}
