using UnityEngine;
using System.Collections;

/// <summary>
/// Owns the menu's background behind the screens; SetBackground fades it in or out. In a stage it
/// opens the music picker when a music choice begins and the results popup when a run ends.
/// </summary>
public class GameGuiController : MonoBehaviour
{
	public CanvasGroup background;
	public MenuPanel musicSelectPanel;
	public MenuPanel resultsPanel;

	private static GameGuiController instance;
	public static GameGuiController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GameGuiController>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GameController game = GameController.Instance;
		if (game != null)
		{
			MenuLayer popupLayer = FindObjectOfType<MenuSystem>().popupLayer;
			game.onBeginMusicSelect += () => popupLayer.OpenPanel(musicSelectPanel);
			game.onGameEnded += (success) => popupLayer.OpenPanel(resultsPanel);
		}
	}

	public void SetBackground(bool show, float fadeSeconds)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(show ? 1f : 0f, fadeSeconds));
	}

	private IEnumerator Fade(float alpha, float seconds)
	{
		float startAlpha = background.alpha;
		float startTime = Time.unscaledTime;
		while (Time.unscaledTime < startTime + seconds)
		{
			background.alpha = startAlpha + (alpha - startAlpha) * (Time.unscaledTime - startTime) / seconds;
			yield return null;
		}
		background.alpha = alpha;
	}
}
