using UnityEngine;

// Draws a sphere in the editor to show where this transform is
public class GizmoTransform : MonoBehaviour {

	public float gizmoSize = 10f;

	/// <summary>
	/// Drawn only in the editor, with a radius of gizmoSize world units.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(this.transform.position, gizmoSize);
	}
}
