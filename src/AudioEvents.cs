using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's audio through AndroidNativeAudioPlayer from the AudioDatabase entries on the same
/// object: the menu music, a stage's music one cut per beat, and the sounds that the panels, buttons,
/// character machine, slot machine and GameController announce. Sound ids are the type names.
/// </summary>
public class AudioEvents : MonoBehaviour, IBeatListener
{
	public int soundStreams = 8;
	public int musicStreams = 2;

	private AudioDatabase audioDatabase;
	private AudioDatabase.MusicEntry music;
	private string playingMusic = string.Empty;

	void Awake()
	{
		audioDatabase = GetComponent<AudioDatabase>();

		AndroidNativeAudioPlayer.Initialize(soundStreams, NativeAudioType.Sound);
		foreach (AudioDatabase.SoundEntry entry in audioDatabase.soundEntrties)
		{
			AndroidNativeAudioPlayer.Load(entry.type.ToString(), AudioDatabase.soundDirectory, entry.type + "." + entry.extension, NativeAudioType.Sound);
		}

		MenuPanel.OnOpenedEventForSound += OnPanelOpened;
		MenuPanel.OnClosedEvent += OnPanelClosed;
		ButtonController.onClickEvent += OnButtonClicked;
		CharacterSelectGui.onStartMachineCreateCharacter += OnMachineCreateCharacter;
		CharacterSelectGui.onStartMachineDestroyCharacter += OnMachineDestroyCharacter;
		CharacterSelectGui.onCreatedCharacter += OnCreatedCharacter;
		CharacterSelectGui.onSkipAnimations += OnSkipAnimations;
		SlotmachineGui.onVendingMachineRolling += OnVendingMachineRolling;
		SlotmachineGui.onVendingMachineEnd += OnVendingMachineEnd;
	}

	void OnDestroy()
	{
		MenuPanel.OnOpenedEventForSound -= OnPanelOpened;
		MenuPanel.OnClosedEvent -= OnPanelClosed;
		ButtonController.onClickEvent -= OnButtonClicked;
		CharacterSelectGui.onStartMachineCreateCharacter -= OnMachineCreateCharacter;
		CharacterSelectGui.onStartMachineDestroyCharacter -= OnMachineDestroyCharacter;
		CharacterSelectGui.onCreatedCharacter -= OnCreatedCharacter;
		CharacterSelectGui.onSkipAnimations -= OnSkipAnimations;
		SlotmachineGui.onVendingMachineRolling -= OnVendingMachineRolling;
		SlotmachineGui.onVendingMachineEnd -= OnVendingMachineEnd;

		// The scene's audio goes with it; the next scene's AudioEvents loads its own.
		AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Music);
		AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Sound);
	}

	public void InitializeMenuAudio()
	{
		LoadMusic(MusicType.Menu);
		PlayMusic(MusicType.Menu.ToString(), -1);
	}

	/// <summary>
	/// Loads the stage's music; it plays from the first beat on and stops when the game ends.
	/// </summary>
	public void InitializeGameAudio(MusicType musicType)
	{
		LoadMusic(musicType);

		GameController game = GameController.Instance;
		game.beatController.AddBeatListener(this);
		game.onMusicSelected += LoadMusic;
		game.onGameEnded += (success) => AndroidNativeAudioPlayer.Stop(playingMusic, NativeAudioType.Music);
		game.onPickup += (tileData) => PlaySound(tileData.pickupData.type == PickupType.Coin ? SoundType.Coin : SoundType.Pickup);
		game.onCheckpoint += (tileData) => PlaySound(SoundType.Checkpoint);
		game.onBallKilled += () => PlaySound(SoundType.BallKilled);
		game.onBallFinished += () => PlaySound(SoundType.BallFinished);
	}

	/// <summary>
	/// A music cut to the beat plays its next cut at every beat; uncut music starts at the first beat.
	/// </summary>
	public void OnBeat(int beatNumber, float beatTime)
	{
		if (music.androidMusicCutsNumber > 0)
		{
			PlayMusic(music.androidMusicCutsPrefix + (beatNumber - 1) % music.androidMusicCutsNumber, 0);
		}
		else if (beatNumber == 1)
		{
			PlayMusic(music.type.ToString(), -1);
		}
	}

	private void LoadMusic(MusicType musicType)
	{
		AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Music);
		AndroidNativeAudioPlayer.Initialize(musicStreams, NativeAudioType.Music);

		music = audioDatabase.GetAudioData(musicType);
		if (music.androidMusicCutsNumber > 0)
		{
			for (int i = 0; i < music.androidMusicCutsNumber; i++)
			{
				string cut = music.androidMusicCutsPrefix + i;
				AndroidNativeAudioPlayer.Load(cut, AudioDatabase.musicDirectory, cut + "." + music.androidMusicCutsExtension, NativeAudioType.Music);
			}
		}
		else
		{
			AndroidNativeAudioPlayer.Load(musicType.ToString(), AudioDatabase.musicDirectory, musicType + "." + music.extension, NativeAudioType.Music);
		}
	}

	private void PlayMusic(string clip, int loop)
	{
		playingMusic = clip;
		AndroidNativeAudioPlayer.Play(clip, 1f, 1, loop, 1f, NativeAudioType.Music);
	}

	private void PlaySound(SoundType type, int loop = 0)
	{
		AndroidNativeAudioPlayer.Play(type.ToString(), 1f, 1, loop, 1f, NativeAudioType.Sound);
	}

	/// <summary>
	/// One sound for each of the panel's buttons as they come in, delay apart; the first comes at once
	/// when the panel animates its first button at once.
	/// </summary>
	private void OnPanelOpened(int buttons, float delay, bool first)
	{
		StartCoroutine(PanelOpenedSounds(buttons, delay, first));
	}

	private IEnumerator PanelOpenedSounds(int buttons, float delay, bool first)
	{
		for (int i = 0; i < buttons; i++)
		{
			if (i > 0 || !first)
			{
				yield return new WaitForSeconds(delay);
			}
			PlaySound(SoundType.PanelOpen);
		}
	}

	private void OnPanelClosed()
	{
		PlaySound(SoundType.PanelClose);
	}

	private void OnButtonClicked(bool value)
	{
		PlaySound(SoundType.ButtonClick);
	}

	private void OnMachineCreateCharacter()
	{
		PlaySound(SoundType.MachineCreateCharacter);
	}

	private void OnMachineDestroyCharacter()
	{
		PlaySound(SoundType.MachineDestroyCharacter);
	}

	private void OnCreatedCharacter(CharacterId id)
	{
		PlaySound(SoundType.CharacterCreated);
	}

	private void OnSkipAnimations()
	{
		PlaySound(SoundType.SkipAnimation);
	}

	/// <summary>
	/// The rolling sound loops until the machine stops.
	/// </summary>
	private void OnVendingMachineRolling()
	{
		PlaySound(SoundType.SlotmachineRolling, -1);
	}

	private void OnVendingMachineEnd()
	{
		AndroidNativeAudioPlayer.Stop(SoundType.SlotmachineRolling.ToString(), NativeAudioType.Sound);
		PlaySound(SoundType.SlotmachineEnd);
	}
}
