using UnityEngine;

/// <summary>
/// The skill button of the touch controls: player4 blinks.
/// </summary>
public class skill_button : MonoBehaviour
{
    private player_move _player_move;

    public void set_player_move(player_move _player)
    {
        _player_move = _player;
    }

    public void On_down()
    {
        _player_move.Blink();
    }
}
