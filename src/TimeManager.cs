/*
 * Keeps game time relative to an epoch that can be paused, with day length and day fractions
 * derived from it. While paused, epoch holds the elapsed time instead of a start stamp. For
 * example, epoch 10 stopped at 25 becomes 15, and resuming at 40 makes it 25, so CurrentTime is
 * still 15.
 */
using UnityEngine;

[ResourceSingleton]
public class TimeManager : MonoSingleton<TimeManager> {

	public bool paused { get; private set; }
	private float epoch;

	[ShowInInspector]
	public float CurrentTime { get { return paused ? epoch : Time.time - epoch; } }
	
	public float TimeInADay { get { return timeInADay; } }

	[SerializeField] private float timeInADay = 180f;

	[ShowInInspector]
	public float CurrentTimeOfDay {
		get {
			// For example, 200 seconds in a 180-second day gives 20 seconds, or a day fraction of
			// about 0.11.
			return CurrentTime % timeInADay;
		}
	}
	[ShowInInspector]
	public float CurrentTimeOfDayScalar {
		get {
			return CurrentTimeOfDay / timeInADay;
		}
	}
	[ShowInInspector]
	public float CurrentTimeScalar {
		get {
			return CurrentTime / timeInADay;
		}
	}


	private void Start() {
		RestartTime();
	}

	public void RestartTime() {
		// When paused, resetting stores an elapsed time of 0 rather than a time stamp.
		epoch = paused ? 0 : Time.time;
	}

	public void StopTime() {
		paused = true;
		epoch = Time.time - epoch;
	}

	public void ResumeTime() {
		paused = false;
		epoch = Time.time - epoch;
	}
}
