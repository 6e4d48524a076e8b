using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One layer of the MenuSystem, holding its panels as children. On the gui layer a screen replaces
/// the current one, which is remembered for OpenPreviousPanel; on a layer with stackPanels set
/// (popups) each panel opens over the ones already open.
/// </summary>
public class MenuLayer : MonoBehaviour
{
	public bool stackPanels;
	// On the gui layer, the screen back leads to from a screen that was opened first (the main
	// menu, for the level select that opens after a stage).
	public MenuPanel rootPanel;

	// The open panel is the last; on the gui layer the ones before it are the screens to go back to.
	private List<MenuPanel> panels = new List<MenuPanel>();

	public MenuPanel CurrentPanel
	{
		get { return panels.Count > 0 ? panels[panels.Count - 1] : null; }
	}

	public void OpenPanel(MenuPanel panel, Hashtable data = null)
	{
		int index = panels.IndexOf(panel);
		if (stackPanels)
		{
			if (index >= 0)
			{
				panels.RemoveAt(index);
			}
		}
		else
		{
			if (CurrentPanel != null)
			{
				Hide(CurrentPanel);
			}
			// Going to a screen already passed drops the ones after it, so back never returns to them.
			if (index >= 0)
			{
				panels.RemoveRange(index, panels.Count - index);
			}
		}

		panels.Add(panel);
		Show(panel, data);
	}

	public void CloseCurrent()
	{
		if (CurrentPanel == null)
		{
			return;
		}

		Hide(CurrentPanel);
		panels.RemoveAt(panels.Count - 1);

		// A screen closed leaves the one before it on the screen.
		if (!stackPanels && CurrentPanel != null)
		{
			Show(CurrentPanel, null);
		}
	}

	public void OpenPreviousPanel()
	{
		if (panels.Count == 1 && rootPanel != null && CurrentPanel != rootPanel)
		{
			panels.Insert(0, rootPanel);
		}

		if (panels.Count < 2)
		{
			return;
		}

		CloseCurrent();
	}

	private void Show(MenuPanel panel, Hashtable data)
	{
		panel.MenuSystem = GetComponentInParent<MenuSystem>();
		panel.gameObject.SetActive(true);
		panel.transform.SetAsLastSibling();
		panel.OnOpened(data);

		EventSystem.current.SetSelectedGameObject(panel.InitiallySelected);

		if (panel.Animator != null)
		{
			panel.Animator.SetBool("Open", true);
		}
	}

	private void Hide(MenuPanel panel)
	{
		panel.OnWillClose();

		if (panel.Animator != null)
		{
			panel.Animator.SetBool("Open", false);
		}
		panel.gameObject.SetActive(false);
	}
}
