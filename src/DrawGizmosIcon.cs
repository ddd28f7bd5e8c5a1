/*
 * Draws the editor gizmo icon named by m_IconPath at this object's position so that it can be seen
 * in the Scene view.
 */
using UnityEngine;

public class DrawGizmosIcon : MonoBehaviour {

	[Header("Full name of icon picture here")]
	[SerializeField] private string m_IconPath = string.Empty;

	#region Private methods
	private void OnDrawGizmos() {

		Gizmos.DrawIcon(transform.position, m_IconPath);

	} // OnDrawGizmos()

	#endregion

} // class DrawGizmosIcon
