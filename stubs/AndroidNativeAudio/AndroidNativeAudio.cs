// Stand-in for the AndroidNativeAudio plugin (global namespace): the phone's sound pools, one per
// NativeAudioType, as Android's SoundPool keeps them. load gives sound ids, play gives stream ids
// (0 when the sound is not loaded), and stop/pause/resume/volume act on streams. Nothing is heard:
// the pools keep their state, which the read-only views below show, and pool changes and plays are
// logged through Debug.Log.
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
			return 0;
		}
		Sound sound = new Sound { Type = t, Id = pool.nextSoundId++, Path = path };
		sounds.Add(sound);
		return sound.Id;
	}

	public static int load(string path, string file, NativeAudioType t)
	{
		return load(path + "/" + file, t);
	}

	// Unloading a sound stops its streams.
	public static void unload(int id, NativeAudioType t)
	{
		sounds.RemoveAll(s => s.Type == t && s.Id == id);
		foreach (Stream stream in streams.Where(s => s.Type == t && s.SoundId == id))
		{
			stream.State = StreamState.Stopped;
		}
	}

	// When every stream is busy, the oldest one is stopped for the new one.
	public static int play(int soundId, float left, float right, int priority, int loop, float rate, NativeAudioType t)
	{
		Pool pool;
		Sound sound = sounds.FirstOrDefault(s => s.Type == t && s.Id == soundId);
		if (!pools.TryGetValue(t, out pool) || sound == null)
		{
			return 0;
		}
		List<Stream> active = streams.Where(s => s.Type == t && s.State != StreamState.Stopped).ToList();
		if (active.Count >= pool.maxStreams)
		{
			active[0].State = StreamState.Stopped;
		}
		Stream stream = new Stream { Type = t, Id = pool.nextStreamId++, SoundId = soundId, State = StreamState.Playing, LeftVolume = left, RightVolume = right };
		streams.Add(stream);
		Log("play(" + sound.Path + (loop != 0 ? ", loop " + loop : "") + ") -> stream " + stream.Id, t);
		return stream.Id;
	}

	public static void stop(int streamId, NativeAudioType t)
	{
		SetState("stop", streamId, t, StreamState.Stopped, null);
	}

	public static void pause(int streamId, NativeAudioType t)
	{
		SetState("pause", streamId, t, StreamState.Paused, StreamState.Playing);
	}

	public static void resume(int streamId, NativeAudioType t)
	{
		SetState("resume", streamId, t, StreamState.Playing, StreamState.Paused);
	}

	public static void pauseAll(NativeAudioType t)
	{
		foreach (Stream stream in streams.Where(s => s.Type == t && s.State == StreamState.Playing))
		{
			stream.State = StreamState.Paused;
		}
	}

	public static void resumeAll(NativeAudioType t)
	{
		foreach (Stream stream in streams.Where(s => s.Type == t && s.State == StreamState.Paused))
		{
			stream.State = StreamState.Playing;
		}
	}

	public static void setVolume(int streamId, float left, float right, NativeAudioType t)
	{
		Stream stream = Find(streamId, t);
		if (stream != null)
		{
			stream.LeftVolume = left;
			stream.RightVolume = right;
		}
	}

	// A stopped stream is gone from the pool: nothing reaches it any more.
	private static Stream Find(int streamId, NativeAudioType t)
	{
		return streams.FirstOrDefault(s => s.Type == t && s.Id == streamId && s.State != StreamState.Stopped);
	}

	// Moves a live stream to state, when it is in state from (any, when from is null).
	private static void SetState(string call, int streamId, NativeAudioType t, StreamState state, StreamState? from)
	{
		Stream stream = Find(streamId, t);
		if (stream != null && (from == null || stream.State == from))
		{
			stream.State = state;
			Log(call + "(stream " + streamId + ")", t);
		}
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
