using UnityEngine;

/// <summary>
/// The pause dialog: its buttons take their labels from localization keys, and its options are
/// kept in the user data.
/// </summary>
public class COptionPanel : CDialog
{
	public void SetLabelKey(string okKey, string cancelKey)
	{
		setLabel("ButtonOk/Label", okKey);
		setLabel("ButtonCancel/Label", cancelKey);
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
