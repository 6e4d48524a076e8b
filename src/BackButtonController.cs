using UnityEngine;

/// <summary>
/// The back key (Escape) in the menu: closes the top popup, or else goes back to the previous
/// screen. The main menu handles the key itself (the SDK's exit), so nothing happens here while it
/// is the current screen.
/// </summary>
public class BackButtonController : MonoBehaviour, IInputListener
{
	void Start()
	{
		InputController.Instance.AddInputListener(this);
	}

	void OnDestroy()
	{
		if (InputController.Instance != null)
		{
			InputController.Instance.RemoveInputListener(this);
		}
	}

	public void InputOccured(InputEventType inputType)
	{
		if (inputType != InputEventType.Back)
		{
			return;
		}

		MenuSystem menuSystem = MenuController.Instance.MenuSystem;
		if (menuSystem.guiLayer.CurrentPanel is MainMenuGui)
		{
			return;
		}

		if (menuSystem.popupLayer.CurrentPanel != null)
		{
			menuSystem.popupLayer.CloseCurrent();
		}
		else
		{
			menuSystem.guiLayer.OpenPreviousPanel();
		}
	}
}
