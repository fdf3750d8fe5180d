/*
 * UI handlers that toggle the audio pause and set effect and music volumes on the shared audio
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : MonoBehaviour {

	[SerializeField]
	private button_controller _button_controller;
	 
	public void On_sound_toggle()
	{
		Managers._Audio.Sound_mute = !Managers._Audio.Sound_mute;
	}

	public void OnSoundValue_audio(float volume)
	{
		// When global volume is zero, it is first restored from the button controller's
		// volume_copy so the new slider value can be heard.
		if (Managers._Audio.Sound_volume == 0)
		{
			Managers._Audio.Sound_volume = _button_controller.volume_copy;
		}
		Managers._Audio.Sound_audio_volume = volume;
	}

	public void OnSoundValue_bg(float volume)
	{
		if (Managers._Audio.Sound_volume == 0)
		{
			Managers._Audio.Sound_volume = _button_controller.volume_copy;
		}
		Managers._Audio.Sound_bg_volume = volume;
	}

}
