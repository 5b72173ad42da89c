using UnityEngine;

/// <summary>
/// Settings: the music switch (kept by LocalDataManager), and the ways to the language and about
/// pages.
/// </summary>
public class SettingPage : PageBase
{
	public OptionWidget musicOption;

	public override void Init(params object[] options)
	{
		base.Init(options);
		musicOption.SetState(LocalDataManager.Instance.GetSettingMusicState() != 0);
	}

	public void OnClickMusic()
	{
		bool on = !musicOption.State;
		musicOption.SetState(on);
		LocalDataManager.Instance.SaveSettingMusic(on ? 1 : 0);
		if (on)
		{
			UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Bg_Game, 0.5f, true);
		}
		else
		{
			UIAudioManager.Instance.StopBgMusic();
		}
	}

	public void OnClickLanguage()
	{
		PageManager.Instance.GoPage("LanguagePage");
	}

	public void OnClickAbout()
	{
		PageManager.Instance.GoPage("AboutPage");
	}

	public void BackBtnClicked()
	{
		PageManager.Instance.Back();
	}
}
