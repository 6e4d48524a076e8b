using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the beats of the run's timeline in game time while it plays, and tells every listener.
/// </summary>
public class BeatController : MonoBehaviour
{
	private BeatTimeline timeline;
	private List<IBeatListener> listeners = new List<IBeatListener>();

	private bool playing;
	private float startTime;
	private int beatCount;

	public float BeatInterval
	{
		get { return timeline.BeatInterval; }
	}

	/// <summary>
	/// The time of the last beat told, or of Play before the first one.
	/// </summary>
	public float LastBeatTime
	{
		get { return startTime + beatCount * BeatInterval; }
	}

	public void Initialize(BeatTimeline timeline)
	{
		this.timeline = timeline;
	}

	public void AddBeatListener(IBeatListener listener)
	{
		listeners.Add(listener);
	}

	public void Play()
	{
		playing = true;
		startTime = Time.time;
		beatCount = 0;
		Logger.Log("Beat playing at " + timeline.bpm + " bpm");
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		// A listener may stop the beat (the ball fell), so each beat checks playing again.
		while (playing && Time.time >= LastBeatTime + BeatInterval)
		{
			beatCount++;
			foreach (IBeatListener listener in listeners.ToArray())
			{
				listener.OnBeat(beatCount, LastBeatTime);
			}
		}
	}
}
