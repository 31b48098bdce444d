/*
 * Each frame, deactivates this checkpoint once a "CarCollider"-tagged object or one named "base"
 * comes within 4 units.
 */
using UnityEngine;

public class CheckPointController : MonoBehaviour
{
		/// <summary>
		/// Holds the name of the last collider scanned.
		/// </summary>
		public string st = string.Empty;

		// Use this for initialization
		private void Start ()
		{
	
		}
	
		// Update is called once per frame
		private void Update ()
		{
				Collider[] hitCollider = Physics.OverlapSphere (transform.position, 4);
				
				for (int i = 0; i<hitCollider.Length; i += 1) {
						st = hitCollider [i].gameObject.name;
						print(st);
						if (hitCollider [i].gameObject.tag == "CarCollider" || hitCollider [i].gameObject.name == "base") {
								// An inactive object gets no Update calls, so the checkpoint stays
								// off until reactivated.
								gameObject.SetActive (false);
						}
				}	
		}
}
