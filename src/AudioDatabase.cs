/*
 * Holds inspector-set lists of music, sound and voice entries and looks each one up by type. A
 * lookup scans the list and returns the first match, so duplicate types after the first are never
 * returned. A single instance is reached through Instance, which Awake sets or which is found in
 * the scene on first access. Static strings name the folder for each category.
 */
using UnityEngine;

public class AudioDatabase : MonoBehaviour {
    
    //Inspektoron beállított adatok
    public MusicEntry[] musicEntrties;
    public SoundEntry[] soundEntrties;
    public VoiceEntry[] voiceEntrties;

    //File mappák elérési út
    public static string musicDirectory = "Music";
    public static string soundDirectory = "Sound";
    public static string voiceDirectory = "Voice";

    //Instance
    private static AudioDatabase instance;
    public static AudioDatabase Instance
    {
        get
        {
            // ReferenceEquals bypasses Unity's overloaded equality, so a destroyed instance is
            // still returned rather than searched for again.
            if (object.ReferenceEquals(instance, null))
            {
                // If no AudioDatabase exists in the scene this stays null, and the search runs
                // again on the next access.
                instance = FindObjectOfType<AudioDatabase>();
            }

            return instance;
        }
    }

    //Instance
    void Awake()
    {
        // Each Awake overwrites the field, so the instance that woke last wins.
        instance = this;
    }

    [System.Serializable]
    public class MusicEntry{

        public MusicType type;
        public Audio.Extension extension;

        public Audio.Extension androidMusicCutsExtension;
        public string androidMusicCutsPrefix;
        public int androidMusicCutsNumber;

        public AudioSource sourcePrefab;
        
    }

    [System.Serializable]
    public class SoundEntry{

        public SoundType type;
        public Audio.Extension extension;

        public AudioSource sourcePrefab;

    }

    [System.Serializable]
    public class VoiceEntry{

        public VoiceType type;
        public VoiceName name;
        public SoundType eqvivalentSoundType;
        public Audio.Extension extension;

        /// <summary>
        /// These ranges only limit the inspector sliders and do not apply to values set from code.
        /// </summary>
        [Range(0f, 5f)]
        public float clipSize;
        [Range(0.5f, 3f)]
        public float minPitch;
        [Range(0.5f, 3f)]
        public float maxPitch;
        public AudioSource sourcePrefab;

    }

    /// <summary>
    /// Unlike the sound and voice overloads, this one returns null on a miss without logging an
    /// error.
    /// </summary>
    public MusicEntry GetAudioData(MusicType type)
    {
        foreach(MusicEntry musicEntry in musicEntrties)
        {
            if (musicEntry.type == type)
                return musicEntry;
        }

        return null;
    }

    public SoundEntry GetAudioData(SoundType type)
    {
        foreach (SoundEntry soundEntry in soundEntrties)
        {
            if (soundEntry.type == type)
                return soundEntry;
        }

        Logger.LogError("Hiányzó adat (type:" + type + ")");
        return null;
    }

    public VoiceEntry GetAudioData(VoiceType type)
    {
        foreach (VoiceEntry voiceEntry in voiceEntrties)
        {
            if (voiceEntry.type == type)
                return voiceEntry;
        }

        Logger.LogError("Hiányzó adat (type:" + type + ")");
        return null;
    }
}
