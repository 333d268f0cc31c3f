using UnityEngine;

public class CDialogMgr : CSingleton<CDialogMgr>
{
	/// <summary>
	/// Shows the panel as a modal dialog and sets the time scale while it is open.
	/// </summary>
	public CDialog AddModal(GameObject panel, float timeScale)
	{
		CDialog dlg = panel.GetComponent<CDialog>();
		dlg.Open(timeScale);
		return dlg;
	}
}
