using UnityEngine;

/// <summary>
/// The pause dialog: its buttons take their labels from localization keys, and its options are
/// kept in the player settings.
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
	/// The "ButtonSize" slider, the "LeftHanded" toggle and the "Button1".."Button3" toggles, when the
	/// panel has them, show the saved options when the panel opens and give them back on Save.
	/// </summary>
	void OnEnable()
	{
		Transform t = transform.FindChild("ButtonSize");
		if (t != null)
		{
			t.GetComponent<UISlider>().value = CMonoSingleton<CPlayerSetting>.Instance.UserData.ButtonSize;
		}
		t = transform.FindChild("LeftHanded");
		if (t != null)
		{
			t.GetComponent<UIToggle>().value = CMonoSingleton<CPlayerSetting>.Instance.UserData.isLeftHanded;
		}
		for (int i = 0; i < 3; i++)
		{
			t = transform.FindChild("Button" + (i + 1));
			if (t != null)
			{
				t.GetComponent<UIToggle>().value = CMonoSingleton<CPlayerSetting>.Instance.ButtonEnable[i];
			}
		}
	}

	public void Save()
	{
		Transform t = transform.FindChild("ButtonSize");
		if (t != null)
		{
			CMonoSingleton<CPlayerSetting>.Instance.UserData.ButtonSize = t.GetComponent<UISlider>().value;
		}
		t = transform.FindChild("LeftHanded");
		if (t != null)
		{
			CMonoSingleton<CPlayerSetting>.Instance.UserData.isLeftHanded = t.GetComponent<UIToggle>().value;
		}
		for (int i = 0; i < 3; i++)
		{
			t = transform.FindChild("Button" + (i + 1));
			if (t != null)
			{
				CMonoSingleton<CPlayerSetting>.Instance.ButtonEnable[i] = t.GetComponent<UIToggle>().value;
			}
		}
	}
}
