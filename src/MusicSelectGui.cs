using UnityEngine;
using System.Collections;

/// <summary>
/// The music picker of a stage, opened over the game when the music button begins a choice
/// (GameController.onBeginMusicSelect). Its buttons list the stage music; a choice is handed to
/// GameController.SelectMusic and the picker closes.
/// </summary>
public class MusicSelectGui : MenuPanel {
	public void SelectMusic(MusicType music) {
		GameController.Instance.SelectMusic(music);
		menuSystem.popupLayer.CloseCurrent();
	}
}
