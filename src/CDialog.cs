using UnityEngine;

public delegate void CDialogEvent(CDialog dlg);

/// <summary>
/// A modal panel with OK and Cancel. A click raises its event, then closes the panel and gives
/// back the time scale that was set before it opened.
/// </summary>
public class CDialog : MonoBehaviour
{
	public event CDialogEvent eventButtonOk;
	public event CDialogEvent eventButtonCancel;

	float _prevTimeScale = 1f;

	public void Open(float timeScale)
	{
		_prevTimeScale = Time.timeScale;
		Time.timeScale = timeScale;
		gameObject.SetActive(true);
	}

	public void OnClickOk()
	{
		if (eventButtonOk != null) eventButtonOk(this);
		close();
	}

	public void OnClickCancel()
	{
		if (eventButtonCancel != null) eventButtonCancel(this);
		close();
	}

	/// <summary>
	/// The handlers are dropped so a reopened dialog does not stack them.
	/// </summary>
	void close()
	{
		eventButtonOk = null;
		eventButtonCancel = null;
		gameObject.SetActive(false);
		Time.timeScale = _prevTimeScale;
	}
}
