/*
 * Manages all the vomit puddles for one disease mask. DiseaseManager calls AddVomit, which claims
 * a pool slot, places and tints its quad, and adds a trigger sphere. Update expires puddles in
 * queue order and hands their slots back to the pool. Villagers entering any trigger are reported
 * back to DiseaseManager with this mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vomit : MonoBehaviour {

	public int diseaseMaskId;

	private struct VomitData {
		public Collider collider;
		public float endTime;
		public int poolIndex;
	}

	private Material vomitMaterial;

	private Queue<VomitData> vomits = new Queue<VomitData>();

	public void SetVomitMaterial(Material mat) {
		// A copy, so that the tint for this mask does not change the prefab's shared material.
		vomitMaterial = new Material(mat);
		vomitMaterial.color = DiseaseManager.Instance.GetDiseaseColor(diseaseMaskId);
	}

	private void Awake() {
		// A kinematic Rigidbody lets this object's trigger colliders raise OnTriggerEnter.
		gameObject.AddComponent<Rigidbody>().isKinematic = true;
	}

	public void AddVomit(ref DiseaseManager.TransformPoolItem vomit, int poolIndex, Vector3 position, float radius, float duration) {
		vomit.inUse = true;
		var vomitCollider = gameObject.AddComponent<SphereCollider>();

		vomit.transform.position = position;
		vomit.transform.localScale = Vector3.one * radius * 2;
		vomit.transform.GetComponentInChildren<Renderer>().material = vomitMaterial;

		// The world position is used as the local center, which lines up only while this object
		// sits at the world origin with unit scale.
		vomitCollider.center = position;
		vomitCollider.radius = radius;
		vomitCollider.isTrigger = true;

		vomits.Enqueue(new VomitData {
			collider = vomitCollider,
			endTime = Time.time + duration,
			poolIndex = poolIndex
		});
	}

	void Update() {
		// Expires puddles in the order they were added, so a long-lived puddle at the front holds
		// back shorter ones queued after it.
		while (vomits.Count > 0 && vomits.Peek().endTime < Time.time) {
			VomitData vomit = vomits.Dequeue();

			DiseaseManager.Instance.ReleaseFromPool(vomit.poolIndex);

			Destroy(vomit.collider);
		}
	}

	/// <summary>
	/// Any trigger on this object reports the same mask, whichever puddle was entered.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Villager")) {
			var agent = other.gameObject.GetComponent<AgentBehaviour>();
			if (agent != null) {
				DiseaseManager.Instance.OnAgentEnterVomit(diseaseMaskId, agent);

			}
		}
	}

}
