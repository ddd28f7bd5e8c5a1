/*
 * Holds the list of diseases and runs their spread between agents. CreateDisease adds a disease
 * with the next id and colour. Each agent carries a bit mask of disease ids, and TickVomit,
 * TickCough and OnAgentEnterVomit use that mask to sum the matching diseases' levels into chances,
 * ranges and lifetimes. Vomit puddles borrow transforms from a fixed pool of 100 that Awake
 * builds: a Vomit component marks a slot in use, and ReleaseFromPool frees it when the puddle
 * expires. WeightFromCategory and SelectState turn the same summed levels into a weighted random
 * choice among an agent's tasks.
 */
using Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ResourceSingleton]
public class DiseaseManager : MonoBehaviour {

	#region Types

	/// <summary>
	/// One disease's stat levels; explosionsUsed is not read in this class, and disease.IdMask sets
	/// one bit so that several diseases can share a single agent mask.
	/// </summary>
	[Inspectable]
	public struct Disease {
		public int Id { get; private set; }
		public int IdMask { get; private set; }
		public Color color;

		public int alcoholicLevel;
		public int greedLevel;
		public int gluttonLevel;
		public int natureLoverLevel;
		public int atheistLevel;
		public int vomitLevel;
		public int coughLevel;

		public int explosionsUsed;

		public Disease(int id, Color color) {
			alcoholicLevel = 0;
			atheistLevel = 0;
			coughLevel = 0;
			gluttonLevel = 0;
			greedLevel = 0;
			natureLoverLevel = 0;
			vomitLevel = 0;
			explosionsUsed = 0;

			this.Id = id;
			// For example, Id 3 gives mask 8; C# masks the shift count to five bits, so Id 32
			// would give mask 1 again.
			this.IdMask = 1 << this.Id;
			this.color = color;
		}

		public Disease(int id) {
			alcoholicLevel = 0;
			atheistLevel = 0;
			coughLevel = 0;
			gluttonLevel = 0;
			greedLevel = 0;
			natureLoverLevel = 0;
			vomitLevel = 0;
			explosionsUsed = 0;

			this.Id = id;
			IdMask = 1 << this.Id;
			this.color = Color.white;
		}
	}

	/// <summary>
	/// Slot in the vomit pool; Vomit.AddVomit sets inUse and ReleaseFromPool clears it.
	/// </summary>
	public struct TransformPoolItem {
		public bool inUse;
		public Transform transform;
	}

	#endregion

	private static DiseaseManager instance;

#pragma warning disable CS0649
	/// <summary>
	/// Colours are handed out in this order, one per CreateDisease call; with four entries a fifth
	/// call makes Queue.Dequeue throw InvalidOperationException.
	/// </summary>
	[SerializeField] private Color[] diseaseColors = new Color[] { Color.white, Color.red, Color.blue, Color.green };
	private Queue<Color> colors;
#pragma warning restore CS0649

	public static DiseaseManager Instance {
		get {
			return instance;
		}
	}

	[ShowInInspector]
	private readonly List<Disease> diseases = new List<Disease>();

	public int DiseaseCount {
		get {
			return diseases.Count;
		}
	}

	#region Vomit Pool

	[SerializeField]
	private Transform vomitQuadPrefab;

	private TransformPoolItem[] vomitPool;
	private Transform vomitContainer;

	/// <summary>
	/// Called by Vomit when a puddle expires; the slot's transform is moved back to the world
	/// origin, not disabled.
	/// </summary>
	public void ReleaseFromPool(int poolIndex) {
		vomitPool[poolIndex].inUse = false;
		vomitPool[poolIndex].transform.position = Vector3.zero;
	}
	#endregion

	/// <summary>
	/// Deferred query: the infectable filter runs again each time IsGameOver enumerates it, but the
	/// station set is fixed once by FindObjectsOfType in Awake.
	/// </summary>
	private IEnumerable<AgentStation> agentStations;
	/// <summary>
	/// Reused by TickCough so overlap tests do not allocate; at most 100 colliders are seen per
	/// cough.
	/// </summary>
	private Collider[] buffer = new Collider[100];

	#region Functional
	private void Awake() {
		instance = this;
		agentStations = FindObjectsOfType<AgentStation>().Where(a => a.infectable);
		colors = new Queue<Color>(diseaseColors);

		// VOMIT POOL CODE
		vomitContainer = new GameObject("VomitContainer").transform;
		vomitContainer.position = Vector3.zero;
		vomitContainer.localScale = Vector3.one;
		vomitContainer.localRotation = Quaternion.identity;
		vomitContainer.SetParent(transform, true);

		// The pool quads are instantiated as children of this manager's transform; Vomit moves
		// each quad to its puddle's position when it takes the slot.
		vomitPool = new TransformPoolItem[100];
		for (int i = 0; i < vomitPool.Length; ++i) {
			vomitPool[i] = new TransformPoolItem {
				inUse = false,
				transform = Instantiate(vomitQuadPrefab, transform)
			};
		}
	}

	private void Start() {

	}
	#endregion

	/// <summary>
	/// Ids come from the list count and entries are never removed, so a disease's Id always equals
	/// its index in diseases.
	/// </summary>
	public int CreateDisease() {
		Disease disease = new Disease(diseases.Count, colors.Dequeue());
		diseases.Add(disease);
		return disease.Id;
	}

	public bool IsGameOver() {
		// Game over requires that no infectable station still holds a disease and that at least
		// three diseases have been created.
		return agentStations.Count(a => a.diseaseId > -1) == 0 && DiseaseCount >= 3;
	}

	public delegate void UpdateDiseaseDelegate(ref Disease disease);

	/// <summary>
	/// Update the disease at the specified id
	/// </summary>
	/// <param name="idMask">The id of the disease</param>
	/// <param name="mod">Delegate of how we'd like to modify the value <para/>Alter 
	/// <para/>Usage:
	///		UpdateDisease(disease.Id, (ref Disease dis) => {
	///			    dis.vomitLevel = 60;
	///		});
	/// </param>
	public void UpdateDisease(int idMask, UpdateDiseaseDelegate mod, bool idInstead = false) {
		// With idInstead a plain id is turned into its mask, e.g. id 2 becomes 4; the match below
		// needs exact equality, so a combined mask such as 5 updates nothing.
		if (idInstead) {
			idMask = 1 << idMask;
		}
		for (int i = 0; i < diseases.Count; ++i) {
			if (diseases[i].IdMask == idMask) {
				// The list indexer returns a copy of the struct, so the copy is changed by ref and
				// then written back.
				var item = diseases[i];
				mod.Invoke(ref item);
				diseases[i] = item;
			}
		}
	}

	public Disease GetDisease(int id) {
		for (int i = 0; i < diseases.Count; ++i) {
			if (diseases[i].Id == id) {
				return diseases[i];
			}
		}
		// An unknown id gets a default Disease with IdMask 0 and all levels 0.
		return new Disease();
	}

	#region Disease Simulation
	public void TickVomit(AgentBehaviour agent) {
		if (agent.DiseaseIdMask == 0) {
			return;
		}

		// Sums only diseases that have a vomit level, and records their bits in filteredVomitBit
		// so the puddle carries just those diseases.
		Disease collectedDisease = new Disease();
		int filteredVomitBit = 0;
		foreach (var disease in diseases) {
			// If is part of disease && Has vomiting level
			if ((disease.IdMask & agent.DiseaseIdMask) == disease.IdMask && disease.vomitLevel > 0) {
				collectedDisease.gluttonLevel += disease.gluttonLevel;
				collectedDisease.greedLevel += disease.greedLevel;
				collectedDisease.natureLoverLevel += disease.natureLoverLevel;
				collectedDisease.vomitLevel += disease.vomitLevel;
				collectedDisease.coughLevel += disease.coughLevel;
				collectedDisease.atheistLevel += disease.atheistLevel;
				collectedDisease.alcoholicLevel += disease.alcoholicLevel;

				filteredVomitBit = filteredVomitBit | disease.IdMask;
			}
		}
		if (collectedDisease.vomitLevel <= 0) {
			return;
		}
		// For example, vomitLevel 10 gives a 0.45 chance, radius 1.3 and a life of 3 + 100 × 0.05
		// = 8 seconds; from level 26 the chance is above 1.
		float probToVomit = 0.1f + (collectedDisease.vomitLevel) * 0.035f;
		float vomitRadius = 1f + collectedDisease.vomitLevel * 0.03f;
		float vomitLife = 3 + (collectedDisease.vomitLevel * collectedDisease.vomitLevel) * 0.05f;
		if (UnityEngine.Random.Range(0f, 1f) < probToVomit) {
			int vomitPoolIndex = 0;
			// Linear scan for the first free slot; if every slot is busy the agent does not vomit
			// at all.
			for (; vomitPoolIndex < vomitPool.Length && vomitPool[vomitPoolIndex].inUse; ++vomitPoolIndex) ;
			if (vomitPoolIndex >= vomitPool.Length) {
				// vomit pool at capacity
				return;
			}
			agent.Vomit();
			// Puddles are grouped under one child per mask, e.g. mask 5 under "5". The child's
			// Vomit component and its tinted material are created only on first use.
			Transform diseaseContainer = vomitContainer.Find(filteredVomitBit.ToString());
			if (diseaseContainer == null) {
				diseaseContainer = new GameObject(filteredVomitBit.ToString()).transform;
				diseaseContainer.SetParent(vomitContainer);
				Vomit vomitComp = diseaseContainer.gameObject.AddComponent<Vomit>();
				vomitComp.diseaseMaskId = filteredVomitBit;
				vomitComp.SetVomitMaterial(vomitQuadPrefab.GetComponentInChildren<Renderer>().sharedMaterial);
			}
			Vomit vomit = diseaseContainer.gameObject.GetComponent<Vomit>();
			vomit.AddVomit(ref vomitPool[vomitPoolIndex], vomitPoolIndex, agent.transform.position, vomitRadius, vomitLife);
		}
	}

	public void OnAgentEnterVomit(int vomitDiseaseMask, AgentBehaviour agent) {
		Disease collectedDisease = GetSummary(vomitDiseaseMask);
		// For example, level 10 gives 0.1 + 100 × 0.00225 = 0.325, and level 20 gives 1.0.
		float probToInfect = 0.1f + (collectedDisease.vomitLevel * collectedDisease.vomitLevel) * 0.00225f;
		if (UnityEngine.Random.Range(0f, 1f) < probToInfect) {
			agent.Afflict(vomitDiseaseMask);
		}
	}

	public void TickCough(AgentBehaviour agent) {
		if (agent.DiseaseIdMask == 0) {
			return;
		}

		// Unlike TickVomit, every disease in the mask counts here, whether or not it has a cough
		// level.
		var collectedDisease = GetSummary(agent.DiseaseIdMask);
		if (collectedDisease.coughLevel <= 0) {
			return;
		}

		// For example, coughLevel 5 gives a 0.1 chance per tick and a range of 2.25.
		float probToCough = 0.05f + collectedDisease.coughLevel * 0.01f;
		float coughRange = 1.5f + collectedDisease.coughLevel * 0.15f;
		float probToInfectInRange = 1.0000f;
		if (UnityEngine.Random.Range(0f, 1f) < probToCough) {
			agent.Cough();
			// Every Villager collider in range is tested, so the cougher's own collider can be
			// among them if it sits on that layer.
			int count = Physics.OverlapSphereNonAlloc(agent.transform.position, coughRange, buffer, LayerMask.GetMask("Villager"));
			for (int i = 0; i < count; ++i) {
				if (UnityEngine.Random.Range(0f, 1f) < probToInfectInRange) {
					var otherAgent = buffer[i].gameObject.GetComponent<AgentBehaviour>();
					if (otherAgent != null) {
						otherAgent.Afflict(agent.DiseaseIdMask);
					}
				}
			}
		}
	}

	/// <summary>
	/// Averages the colours of the diseases in the mask, e.g. red plus blue gives (0.5, 0, 0.5, 1);
	/// a mask that matches no disease returns black.
	/// </summary>
	public Color GetDiseaseColor(int mask) {
		Color color = Color.black;
		int amt = 0;
		foreach (var dis in diseases) {
			if ((dis.IdMask & mask) == dis.IdMask) {
				color += dis.color;
				amt++;
			}
		}
		if (amt > 0) {
			return color / amt;
		} else {
			return color;
		}
	}

	/// <summary>
	/// Returns diseases of this mask summed up.
	/// </summary>
	/// <param name="idMask">The disease mask.</param>
	private Disease GetSummary(int idMask) {
		// The id here is irrelevant; only the summed levels are read by callers.
		Disease collectedDisease = new Disease(0);
		foreach (var disease in diseases) {
			// If is part of disease
			if ((disease.IdMask & idMask) == disease.IdMask) {
				collectedDisease.gluttonLevel += disease.gluttonLevel;
				collectedDisease.greedLevel += disease.greedLevel;
				collectedDisease.natureLoverLevel += disease.natureLoverLevel;
				collectedDisease.vomitLevel += disease.vomitLevel;
				collectedDisease.coughLevel += disease.coughLevel;
				collectedDisease.atheistLevel += disease.atheistLevel;
				collectedDisease.alcoholicLevel += disease.alcoholicLevel;
			}
		}
		return collectedDisease;
	}

	/// <summary>
	/// Weights a task category given a disease mask
	/// </summary>
	/// <param name="idMask">The disease mask</param>
	/// <param name="category">The category we're looking to weight against</param>
	/// <returns>The weighted value of this category</returns>
	public float WeightFromCategory(int idMask, AgentTask.Task.Category category) {
		// Most categories grow with the square of their level, e.g. alcoholic 4 gives 0.8, but
		// atheist is negative and linear (level 4 gives -0.2), which lowers the total in
		// SelectState.
		Disease collectedDisease = GetSummary(idMask);
		switch (category) {
			case AgentTask.Task.Category.Alcoholic:
				return collectedDisease.alcoholicLevel * collectedDisease.alcoholicLevel * 0.05f;
			case AgentTask.Task.Category.Atheist:
				return -(collectedDisease.atheistLevel) * 0.05f;
			case AgentTask.Task.Category.Glutton:
				return collectedDisease.gluttonLevel * collectedDisease.gluttonLevel * 0.05f;
			case AgentTask.Task.Category.Greedy:
				return collectedDisease.greedLevel * collectedDisease.greedLevel * 0.05f;
			case AgentTask.Task.Category.NatureLover:
				return collectedDisease.natureLoverLevel * collectedDisease.natureLoverLevel * 0.05f;
			default:
				return 0f;
		}
	}

	public AgentTask.Task SelectState(int idMask, AgentTask.Task[] tasks) {

		// Deferred query: Sum, foreach and Last each enumerate it again, so WeightFromCategory
		// runs again on each pass with the same results.
		var weights = tasks.Select(t => new { task = t, weight = WeightFromCategory(idMask, t.category) });

		float sumWeight = weights.Sum(t => t.weight);

		// Roulette pick: with weights 0.2 and 0.8 and a roll of 0.5, the cursor reaches 0.2 and
		// then 1.0, so the second task is chosen. When the total is 0 the roll is 0 and the first
		// task wins.
		float weight = UnityEngine.Random.Range(0, sumWeight);

		float cursor = 0;
		foreach (var item in weights) {
			cursor += item.weight;
			if (cursor >= weight) {
				return item.task;
			}
		}

		// Reached only if the cursor never reaches the roll. With an empty tasks array, Last
		// throws InvalidOperationException.
		return weights.Last().task;
	}
	#endregion
}
