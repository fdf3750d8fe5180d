/*
 * Takes the AudioManager on the same GameObject in Awake and exposes it statically. A startup
 * coroutine then calls Start_up on each registered manager and counts how many report Started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(AudioManager))]
public class Managers : MonoBehaviour {
  private List<IGameManager> _start_sequence;

	public static AudioManager _Audio { get; private set; }

	// it is executed once on the initialization of the script， it is called before Start function
	void Awake()
	{
		// RequireComponent guarantees this lookup finds an AudioManager, and other scripts reach
		// it as Managers._Audio.
		_Audio = GetComponent<AudioManager>();
		_start_sequence = new List<IGameManager>();
		_start_sequence.Add(_Audio);
		StartCoroutine(Start_up_managers());
	}

	private IEnumerator Start_up_managers()
	{
		foreach (IGameManager manager in _start_sequence)
		{
			manager.Start_up();
		}
		// Waits one frame after starting every manager before checking their status.
		yield return null;
		int num_modules = _start_sequence.Count;
		int num_ready = 0;
		while(num_ready < num_modules)
		{
			int last_ready = num_ready;
			num_ready = 0;
			foreach (IGameManager manager in _start_sequence)
			{
				if(manager.status == ManagerStatus.Started)
				{
					num_ready++;
				}
			}
			if(num_ready > last_ready)
			{
				Debug.Log("progress" + num_ready + "/" + num_modules);
				yield return null;
			}
		}
		Debug.Log("all managers started up");
	}
}
