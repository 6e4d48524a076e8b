// Stand-in for the AndroidNativeAudio plugin (global namespace): the phone's sound pools, one per
// NativeAudioType, as Android's SoundPool keeps them. load gives sound ids, play gives stream ids
// (0 when the sound is not loaded or no stream is free), and stop/pause/resume/volume act on
// streams. Nothing is heard: the pools keep their state, which the read-only views below show,
// and every call is logged through Debug.Log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum NativeAudioType
{
	Sound,
	Music,
	Voice
}

public static class AndroidNativeAudio
{
	public enum StreamState
	{
		Playing,
		Paused,
		Stopped
	}

	public class Sound
	{
		public NativeAudioType Type { get; internal set; }
		public int Id { get; internal set; }
		public string Path { get; internal set; }
	}

	public class Stream
	{
		public NativeAudioType Type { get; internal set; }
		public int Id { get; internal set; }
		public int SoundId { get; internal set; }
		public StreamState State { get; internal set; }
		public float LeftVolume { get; internal set; }
		public float RightVolume { get; internal set; }
		public int Priority { get; internal set; }
		public int Loop { get; internal set; }
		public float Rate { get; internal set; }
	}

	private class Pool
	{
		public int maxStreams;
		public int nextSoundId = 1;
		public int nextStreamId = 1;
	}

	private static readonly Dictionary<NativeAudioType, Pool> pools = new Dictionary<NativeAudioType, Pool>();
	private static readonly List<Sound> sounds = new List<Sound>();
	private static readonly List<Stream> streams = new List<Stream>();

	// Every loaded sound of every pool.
	public static IReadOnlyList<Sound> Sounds
	{
		get { return sounds.AsReadOnly(); }
	}

	// Every stream played since its pool was made, stopped ones included, oldest first.
	public static IReadOnlyList<Stream> Streams
	{
		get { return streams.AsReadOnly(); }
	}

	// The pool's maximum number of streams; 0 when the type has no pool.
	public static int PoolSize(NativeAudioType t)
	{
		Pool pool;
		return pools.TryGetValue(t, out pool) ? pool.maxStreams : 0;
	}

	// A new pool replaces the type's old one with all its sounds and streams.
	public static void makePool(int maxStreams, NativeAudioType t)
	{
		Forget(t);
		pools[t] = new Pool { maxStreams = maxStreams };
		Log("makePool(" + maxStreams + ")", t);
	}

	public static void releasePool(NativeAudioType t)
	{
		Forget(t);
		pools.Remove(t);
		Log("releasePool()", t);
	}

	public static int load(string path, NativeAudioType t)
	{
		Pool pool;
		if (!pools.TryGetValue(t, out pool))
		{
			Log("load(" + path + ") -> 0: no pool", t);
			return 0;
		}
		Sound sound = new Sound { Type = t, Id = pool.nextSoundId++, Path = path };
		sounds.Add(sound);
		Log("load(" + path + ") -> sound " + sound.Id, t);
		return sound.Id;
	}

	public static int load(string path, string file, NativeAudioType t)
	{
		return load(path.TrimEnd('/') + "/" + file, t);
	}

	// Unloading a sound stops its streams.
	public static void unload(int id, NativeAudioType t)
	{
		Sound sound = sounds.FirstOrDefault(s => s.Type == t && s.Id == id);
		if (sound != null)
		{
			sounds.Remove(sound);
			foreach (Stream stream in streams.Where(s => s.Type == t && s.SoundId == id))
			{
				stream.State = StreamState.Stopped;
			}
		}
		Log("unload(" + id + ")" + (sound == null ? ": no such sound" : ""), t);
	}

	// When every stream is busy, the oldest stream of the lowest priority is stopped for the new
	// one, unless the new one's priority is lower still.
	public static int play(int soundId, float left, float right, int priority, int loop, float rate, NativeAudioType t)
	{
		Pool pool;
		if (!pools.TryGetValue(t, out pool) || !sounds.Any(s => s.Type == t && s.Id == soundId))
		{
			Log("play(sound " + soundId + ") -> 0: not loaded", t);
			return 0;
		}
		List<Stream> active = streams.Where(s => s.Type == t && s.State != StreamState.Stopped).ToList();
		if (active.Count >= pool.maxStreams)
		{
			Stream victim = active.OrderBy(s => s.Priority).First();
			if (victim.Priority > priority)
			{
				Log("play(sound " + soundId + ") -> 0: no free stream", t);
				return 0;
			}
			victim.State = StreamState.Stopped;
		}
		Stream stream = new Stream { Type = t, Id = pool.nextStreamId++, SoundId = soundId, State = StreamState.Playing,
			LeftVolume = left, RightVolume = right, Priority = priority, Loop = loop, Rate = rate };
		streams.Add(stream);
		Log("play(sound " + soundId + ", " + left + ", " + right + ", priority " + priority + ", loop " + loop + ", rate " + rate + ") -> stream " + stream.Id, t);
		return stream.Id;
	}

	public static void stop(int streamId, NativeAudioType t)
	{
		Stream stream = Find(streamId, t);
		if (stream != null)
		{
			stream.State = StreamState.Stopped;
		}
		Log("stop(stream " + streamId + ")", t);
	}

	public static void pause(int streamId, NativeAudioType t)
	{
		Stream stream = Find(streamId, t);
		if (stream != null && stream.State == StreamState.Playing)
		{
			stream.State = StreamState.Paused;
		}
		Log("pause(stream " + streamId + ")", t);
	}

	public static void resume(int streamId, NativeAudioType t)
	{
		Stream stream = Find(streamId, t);
		if (stream != null && stream.State == StreamState.Paused)
		{
			stream.State = StreamState.Playing;
		}
		Log("resume(stream " + streamId + ")", t);
	}

	public static void pauseAll(NativeAudioType t)
	{
		foreach (Stream stream in streams.Where(s => s.Type == t && s.State == StreamState.Playing))
		{
			stream.State = StreamState.Paused;
		}
		Log("pauseAll()", t);
	}

	public static void resumeAll(NativeAudioType t)
	{
		foreach (Stream stream in streams.Where(s => s.Type == t && s.State == StreamState.Paused))
		{
			stream.State = StreamState.Playing;
		}
		Log("resumeAll()", t);
	}

	public static void setVolume(int streamId, float left, float right, NativeAudioType t)
	{
		Stream stream = Find(streamId, t);
		if (stream != null)
		{
			stream.LeftVolume = left;
			stream.RightVolume = right;
		}
		Log("setVolume(stream " + streamId + ", " + left + ", " + right + ")", t);
	}

	// A stopped stream is gone from the pool: nothing reaches it any more.
	private static Stream Find(int streamId, NativeAudioType t)
	{
		return streams.FirstOrDefault(s => s.Type == t && s.Id == streamId && s.State != StreamState.Stopped);
	}

	private static void Forget(NativeAudioType t)
	{
		sounds.RemoveAll(s => s.Type == t);
		streams.RemoveAll(s => s.Type == t);
	}

	private static void Log(string call, NativeAudioType t)
	{
		Debug.Log("AndroidNativeAudio." + call + " [" + t + "]");
	}
}
