/*
 * Controls game audio through two serialized sources: one plays one-shot effects, the other loops
 * background music, while global volume and pause go through AudioListener. Switching music fades
 * the background source to silence over two seconds in a coroutine, then restores the stored music
 * volume and starts the new clip looping.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour, IGameManager {
  [SerializeField]
  private AudioSource _audio_background_source;
  [SerializeField]
  private AudioSource _audio_source;
  /// <summary>
  /// Stored music volume, kept apart from the source's own volume because a fade drives that to
  /// zero; starts at full.
  /// </summary>
  private float _bg_volume = 1;

  public ManagerStatus status { get; private set; }

  public float Sound_volume
  {
	  get { return AudioListener.volume; }
	  set { AudioListener.volume = value; }
  }

  public float Sound_audio_volume
  {
	  get { return _audio_source.volume; }
	  set { _audio_source.volume = value; }
  }

  public float Sound_bg_volume
  {
	  get { return _audio_background_source.volume; }
	  // Writes both the source and the stored copy, so the next music switch returns to this value
	  // after its fade.
	  set { _audio_background_source.volume = _bg_volume = value; }
  }

  public bool Sound_mute
  {
	  get { return AudioListener.pause; }
	  set { AudioListener.pause = value; }
  }
	
  public void Switch_background_sound(AudioClip _clip)
  {
    Volume_lerp(_audio_background_source.volume, 0, 2, _clip);
  }

  public void Play_sound(AudioClip _clip)
  {
    _audio_source.PlayOneShot(_clip);
  }

  public void Volume_lerp(float main, float target, float time, AudioClip _clip)
  {
    StartCoroutine(Lerp(main, target, time, _clip));
  }

  IEnumerator Lerp(float main, float target, float time, AudioClip _clip)
  {
    float _time = 0;
    // The loop runs until elapsed time reaches the fade length; with a time of 2 at 60 fps, each
    // frame adds about 1/120 to the ratio.
    while (_time / time < 1)
    {
      _time += Time.deltaTime;
      _audio_background_source.volume = Mathf.Lerp(main, target, _time / time);
      yield return null;
    }
    _audio_background_source.volume = target;
    _audio_background_source.Stop();
    // The fade leaves the source at zero, so volume goes back to the music volume set from the
    // settings panel (full until one is set).
    _audio_background_source.volume = _bg_volume;
    _audio_background_source.loop = true;
    _audio_background_source.clip = _clip;
    _audio_background_source.Play();
  }



  /// <summary>
  /// Called by Managers during startup; it resets global volume to full, then reports Started.
  /// </summary>
  public void Start_up()
  {
		Debug.Log ("Audio manager setarting...");
		AudioListener.volume = 1;
    status = ManagerStatus.Started;
  }
}
