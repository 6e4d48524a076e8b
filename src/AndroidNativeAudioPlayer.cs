/*
 * Keeps, for each audio type (music, sound and voice), one map from caller-chosen clip names to
 * sound IDs and a second map from each sound ID to the stream ID of its latest play, and passes
 * each control call on to AndroidNativeAudio. Initialize makes one native pool per type. UnLoadAll
 * unloads the type's clips, clears both maps and releases the pool, so Initialize can run again
 * for that type. Stop, Pause, Resume and SetVolume turn a name into a stream ID through both maps,
 * and do nothing when either lookup misses.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AndroidNativeAudioPlayer {


	/// <summary>
	/// These constants set only the starting capacity of the dictionaries and do not limit how many
	/// entries can be added; the music value also sizes the voice maps.
	/// </summary>
	private const int maxMusicCut = 150;
	private const int maxSoundNumber = 50;
	private const int maxVoiceNumber = 8;

	// Dinamikusan hozzáadott fájlok
	static Dictionary<string,int>               soundIDs = new Dictionary<string,int> (maxSoundNumber);
	/// <summary>
	/// Holds only the newest stream per sound ID, because Play overwrites the entry each time it
	/// runs.
	/// </summary>
	static Dictionary<int,int>                  soundStreamIDs = new Dictionary<int,int> (maxSoundNumber);

	static Dictionary<string,int>               musicIDs = new Dictionary<string,int> (maxMusicCut);
	static Dictionary<int,int>                  musicStreamIDs = new Dictionary<int,int> (maxMusicCut);

	static Dictionary<string,int>               voiceIDs = new Dictionary<string,int> (maxMusicCut);
	static Dictionary<int,int>                  voiceStreamIDs = new Dictionary<int,int> (maxMusicCut);

    /// <summary>
    /// Records which types already have a native pool, so Initialize cannot make a second one.
    /// </summary>
    static LinkedList<NativeAudioType>         initializedAudioList = new LinkedList<NativeAudioType>();






	// Static segédfüggvények

	static Dictionary<string,int>               GetIDs(NativeAudioType audioType)
	{
		// Any value outside the three cases gives null, and callers use the result directly.
		switch (audioType) {
		
		case NativeAudioType.Music:
			return musicIDs;
		
		case NativeAudioType.Sound:
			return soundIDs;
		
		case NativeAudioType.Voice:
			return voiceIDs;
		}
		
		return null;
	}



	/// <summary>
	/// Matches GetIDs case by case, so both lookups for a type use the same pair of maps.
	/// </summary>
	static Dictionary<int,int>                  GetStreamIDs(NativeAudioType audioType)
	{
		switch (audioType) {
			
		case NativeAudioType.Music:
			return musicStreamIDs;
			
		case NativeAudioType.Sound:
			return soundStreamIDs;
			
		case NativeAudioType.Voice:
			return voiceStreamIDs;
		}
		
		return null;
	}





    // Publikus függvények

    public static void Initialize(int soundNumber, NativeAudioType audioType){


        // Belső függvények által létre hozott kollekciók hozzáadása minden alkalommal inicializásodáskor.
        // Nem függ triggerezéstől, hanem hívástól.

        if (initializedAudioList.Contains(audioType)){

            // On a repeat call soundNumber is ignored until UnLoadAll removes the type from the
            // list.
            return;
        }



        initializedAudioList.AddLast (audioType);


        AndroidNativeAudio.makePool (soundNumber, audioType);


    }


    
    public static void Load(string ID, string path, NativeAudioType audioType) {
		
		// If the ID is already registered the call does nothing, even when the path differs, so
		// the first clip stays.
		if (GetIDs(audioType).ContainsKey(ID) == false) {
			
			int soundID = AndroidNativeAudio.load(path, audioType);
			GetIDs(audioType).Add(ID, soundID);
		}
	}


	
	public static void Load(string ID, string path, string file, NativeAudioType audioType) {

		if (GetIDs(audioType).ContainsKey(ID) == false) {

            int soundID = AndroidNativeAudio.load(path, file, audioType);
			GetIDs(audioType).Add (ID, soundID);
		}
	}


	/// <summary>
	/// This checks only that the name is registered; names that Play generated through
	/// CreateSoundIdByClipName also count, even though nothing was loaded natively for them.
	/// </summary>
	public static bool IsLoaded(string ID, NativeAudioType audioType) {
		
		if (GetIDs(audioType).ContainsKey(ID) == true) {
			return true;
		} else {
			return false;
		}
		
	}




	public static void UnLoadAll(NativeAudioType audioType) {
		
		// Objektum dinamikus törlése (unload), amennyiben rábukkanunk egy azonosító típusú listában (ID)
		foreach(int soundID in GetIDs(audioType).Values) {

			// Both maps are cleared only after this loop, so the dictionary is not changed while
			// it is being enumerated.
			AndroidNativeAudio.unload(soundID, audioType);
		}
		
		GetStreamIDs(audioType).Clear();
		GetIDs(audioType).Clear();
		
		
		AndroidNativeAudio.releasePool (audioType);
		
		
		
		// Removing the type lets a later Initialize create the pool again.
		initializedAudioList.Remove (audioType);
	}



    //////////////////////////// CONTROLL ///////////////////////////////////////


	public static void Play(string ID, float volume = 1.0f, int priority = 1, int loop = 0, float rate = 1.0f, NativeAudioType audioType = NativeAudioType.Sound) {
		
		
		// Rate is clamped to the range 0.5 to 2, so 3 becomes 2 and 0.2 becomes 0.5.
		if (rate > 2f) {
			rate = 2f;
		} else if (rate < 0.5f) {
			rate = 0.5f;
		}
		
		int soundId = GetSoundIdByClipName(ID, audioType);
		
		
		// A sound ID of 0 means the name is unknown, because GetSoundIdByClipName returns 0 on a
		// miss.
		if (soundId == 0){
			
			soundId = CreateSoundIdByClipName(ID, audioType);
		}

		
		
		// The same volume value is passed to both volume arguments.
		int streamID = AndroidNativeAudio.play(soundId, volume, volume, priority, loop, rate, audioType);
		// A second play of the same clip replaces the stored stream, so later Stop or Pause calls
		// reach only the newest stream.
		if (!GetStreamIDs(audioType).ContainsKey(soundId)) {
			
			GetStreamIDs(audioType).Add(soundId, streamID);
			
		} else {
			
			GetStreamIDs(audioType)[soundId] = streamID;
		}
		
		
		
		
		
	
	}
	



	public static void Stop(string ID, NativeAudioType audioType) {
		
		int streamID = GetStreamIdByClipName(ID, audioType);
		
		// The stream ID is 0 when the name is unknown or has never been played.
		if (streamID != 0) {
			
			AndroidNativeAudio.stop(streamID, audioType);
		}
		
		
	}




    public static void Pause(string ID, NativeAudioType audioType) {
		
		
		int streamID = GetStreamIdByClipName(ID, audioType);
		
		if (streamID != 0) {
			
			AndroidNativeAudio.pause(streamID, audioType);
		}
		
		
		
	}



	public static void Resume(string ID, NativeAudioType audioType) {
		
		
		int streamID = GetStreamIdByClipName(ID, audioType);
		
		if (streamID != 0) {
			
			AndroidNativeAudio.resume(streamID, audioType);
		}
		
		
		
	}
	


	/// <summary>
	/// The All variants act on the whole type natively and do not read the maps.
	/// </summary>
	public static void ResumeAll(NativeAudioType audioType) {
		
		
		AndroidNativeAudio.resumeAll (audioType);
	}



	public static void PauseAll(NativeAudioType audioType) {

        AndroidNativeAudio.pauseAll (audioType);

	}



	public static void SetVolume(string ID, float value, NativeAudioType audioType) {
		
		
		int streamID = GetStreamIdByClipName(ID, audioType);
		
		if (streamID != 0) {
			
			AndroidNativeAudio.setVolume(streamID, value, -1, audioType);
		}
		
		
	}





	public static void Unload(string ID, NativeAudioType audioType) {
		
		
		int soundID = GetSoundIdByClipName (ID, audioType);
		
		if (soundID != 0) {
			
			// Unload takes the sound ID, as in UnLoadAll; a clip never played is unloaded too.
			AndroidNativeAudio.unload(soundID, audioType);
			
			// Dictionary.Remove on a missing key does nothing, so a clip that was never played is
			// removed without error.
			GetStreamIDs(audioType).Remove(soundID);
			
			GetIDs(audioType).Remove(ID);
			
		}
		
		
	}
	
	
	
	
	
	
	/////////////////////////////// UTIL /////////////////////////////////////
	
	internal static int CreateSoundIdByClipName(string ID, NativeAudioType audioType)
	{
		// Returns the existing ID when the name is already registered, so no duplicate is created.
		int soundId = 0;
		
		
		// Ha elérem a keresett ID-t, akkor visszaadom az adott értéket. Ezzel nem megyek bele a legenerálásba, amik V
		if (GetIDs(audioType).TryGetValue(ID, out soundId)) {
			
			return soundId;
		}
		
		
		
		// Soundpool ID generálása
		int newSoundId = 1;
		
		// Addig megyek, amig nem találok égy olyan értéket, ami engem érdekel, nyilván +1 amennyiben létezik.
		// Bár elméletben elérhetetlen (soundid < 256) mégiscsak hozzátettem minden biztonság végett.
		while (GetIDs(audioType).ContainsValue(newSoundId)) {
			
			// This finds the smallest positive integer not yet in use; with values {1, 2, 4} it
			// stops at 3.
			newSoundId++;
		}
		
		
		
		
		// Soundpool ID-hez társítom legyártott ID
		GetIDs(audioType).Add(ID, newSoundId);
		
		
		
		
		// Visszaadász
		return newSoundId;
	}
	
	
	


	internal static int GetStreamIdByClipName(string ID, NativeAudioType audioType)
	{
		// Soundpool Sound azonsítot elkérem. Ebből streamID-t nyerek
		int sItem = GetSoundIdByClipName(ID, audioType);

		// An unknown name gives sound ID 0, which normally has no stream entry, so the result is
		// 0.
		return GetStreamIdBySoundId(sItem, audioType);

	}
	
	
	
	internal static int GetSoundIdByClipName(string ID, NativeAudioType audioType)
	{
		int soundId = 0;
		
		
		// Ha elérem a keresett ID-t, akkor visszaadom az adott értéket.
		if (GetIDs(audioType).TryGetValue(ID, out soundId)) {
			
			return soundId;
		}
		
		
		// sikertelen keresés
		return 0;
		
	}
	
	
	/// <summary>
	/// Returns 0 when the sound ID has no recorded stream.
	/// </summary>
	static int GetStreamIdBySoundId(int soundId, NativeAudioType audioType)
	{
		int streamId = 0;
		
		// Ha elérem a keresett ID-t, akkor visszaadom az adott értéket.
		if (GetStreamIDs(audioType).TryGetValue(soundId, out streamId)) {
			
			return streamId;
		}
		
		
		// sikertelen keresés
		return 0;
		
	}
	
	
	
}
