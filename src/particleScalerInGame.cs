/*
 * Keeps the child particle systems scaled with the current scene zoom. Awake records each system's
 * start size, start speed, gravity modifier and local scale. Update reads the scale from the map
 * or city source according to from, and applies it again when that scale changes. Each value
 * becomes its recorded base times selfScale times the scene scale. This object's own transform
 * uses only selfScale. SetScale changes selfScale and applies it at once.
 */
using UnityEngine;

public class ParticleScalerInGame : Base {
	[System.Serializable]
	public enum Scence{
		city,
		map
	}
	public Scence from = Scence.map;
	private float curScale; // 场景缩放比例
	private float selfScale; // 自身缩放比例
	private Vector3 defaultScale;
	private float[] startSize;
	private float[] startSpeed;
	private float[] gravityModifier;
	private Vector3[] localScale;
	private ParticleSystem[] particles;

	void Awake() {
		curScale = 1;
		selfScale = 1;
		defaultScale = transform.localScale;
		// Passing true includes inactive children, so hidden systems are recorded and scaled as
		// well.
		particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);

		int len = particles.Length;
		startSize = new float[len];
		startSpeed = new float[len];
		gravityModifier = new float[len];
		localScale = new Vector3[len];
		for (int i=0, max=len; i<max; ++i) {
			ParticleSystem ps = particles[i];
			// A null slot keeps its zero defaults and is skipped again when scaling.
			if (ps == null) continue;
			startSize[i] = ps.startSize;
			startSpeed[i] = ps.startSpeed;
			gravityModifier[i] = ps.gravityModifier;
			localScale[i] = ps.transform.localScale;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float sceneScale = (from==Scence.map) ? mapManager.GetMoveScr().getScale() : citymager.GetMoveScr().getScale();
		// Work is done only when the scene scale changes, so an unchanged zoom costs just this
		// comparison.
		if (curScale == sceneScale) return;
		curScale = sceneScale;
		var max = particles.Length;
		for (var i = max-1; i >= 0; --i) {
			ParticleSystem ps = particles[i];
			if (ps == null) continue;
			// Example: a recorded startSize of 2 with selfScale 1.5 and a scene scale of 0.5
			// becomes 2 × 1.5 × 0.5 = 1.5.
			ps.startSize = (startSize[i] * selfScale * curScale);
			ps.startSpeed = (startSpeed[i] * selfScale * curScale);
			ps.gravityModifier = (gravityModifier[i] * selfScale * curScale);
			ps.transform.localScale = localScale[i] * selfScale * curScale;
		}
		// The root gets only selfScale. The scene scale is applied to each child system instead.
		transform.localScale = defaultScale * selfScale;
	}

	public void SetScale(float scale) {
		if (selfScale == scale) return;
		selfScale = scale;
		// Slot i still uses the base values recorded in Awake for slot i. This relies on the
		// children keeping the same order.
		particles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
		var max = particles.Length;
		for (var i = max-1; i >= 0; --i) {
			ParticleSystem ps = particles[i];
			if (ps == null) continue;
			ps.startSize = (startSize[i] * selfScale * curScale);
			ps.startSpeed = (startSpeed[i] * selfScale * curScale);
			ps.gravityModifier = (gravityModifier[i] * selfScale * curScale);
			ps.transform.localScale = localScale[i] * selfScale * curScale;
		}
		transform.localScale = defaultScale * selfScale;
	}
}
