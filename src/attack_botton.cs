using UnityEngine;

/// <summary>
/// The attack button of the touch controls.
/// </summary>
public class attack_botton : MonoBehaviour
{
    private player_move _player_move;

    public void set_player_move(player_move _player)
    {
        _player_move = _player;
    }

    public void On_down()
    {
        _player_move.Attack();
    }
}
