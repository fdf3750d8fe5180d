// The host's part of the game-over panel's state graph, which does not run here: once the panel is
// sent "gameover_anima", it grows in over its opening time and then sets its bool can_close.
using HutongGames.PlayMaker;
using UnityEngine;

public class GameoverPanel : MonoBehaviour
{
    private const float opening_time = 1;
    private float _time;

    void Update()
    {
        Fsm fsm = GetComponent<PlayMakerFSM>().Fsm;
        if (fsm.LastEvent != "gameover_anima")
        {
            _time = 0;
        }
        else if (_time < opening_time)
        {
            _time += Time.deltaTime;
            transform.localScale = Vector3.one * Mathf.Lerp(0, 1, _time / opening_time);
            fsm.Variables.FindFsmBool("can_close").Value = _time >= opening_time;
        }
    }
}
