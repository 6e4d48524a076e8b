using System.Collections;

/// <summary>
/// The results popup after a run. isresultgui is true while it is shown, so closing it logs the
/// results close event (MenuPanel.ButtonCloseCurrentPopup).
/// </summary>
public class ResultsGui : MenuPanel
{
	public static bool isresultgui;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		isresultgui = true;
	}

	public override void OnWillClose()
	{
		base.OnWillClose();
		isresultgui = false;
	}
}
