using UnityEngine;

/// <summary>
/// The pause dialog: its buttons take their labels from localization keys, and its options are
/// kept in the user data.
/// </summary>
public class COptionPanel : CDialog
{
	/// <summary>
	/// The first key labels the cancel button and the second the OK button: the pause dialog
	/// passes ("Exit", "Resume") and resumes on OK.
	/// </summary>
	public void SetLabelKey(string cancelKey, string okKey)
	{
		setLabel("ButtonCancel/Label", cancelKey);
		setLabel("ButtonOk/Label", okKey);
	}

	void setLabel(string child, string key)
	{
		Transform t = transform.FindChild(child);
		if (t != null)
		{
			t.GetComponent<UILabel>().text = Localization.Get(key);
		}
	}

	/// <summary>
	/// The "ButtonSize" slider, when the panel has one, shows the saved button size when the panel
	/// opens and gives it back on Save.
	/// </summary>
	void OnEnable()
	{
		Transform t = transform.FindChild("ButtonSize");
		if (t != null)
		{
			t.GetComponent<UISlider>().value = CMonoSingleton<CPlayerSetting>.Instance.UserData.ButtonSize;
		}
	}

	public void Save()
	{
		Transform t = transform.FindChild("ButtonSize");
		if (t != null)
		{
			CMonoSingleton<CPlayerSetting>.Instance.UserData.ButtonSize = t.GetComponent<UISlider>().value;
		}
	}
}
