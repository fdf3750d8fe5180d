using UnityEngine;

/// <summary>
/// The on-screen stick of the touch controls. While it is held, its x moves the player every
/// frame.
/// </summary>
public class joystick : MonoBehaviour
{
    private player_move _player_move;
    private bool is_hold;
    private float axis_x;

    public void set_player_move(player_move _player)
    {
        _player_move = _player;
    }

    public void On_move(float x)
    {
        is_hold = true;
        axis_x = x;
    }

    public void On_move_end()
    {
        is_hold = false;
    }

    void Update()
    {
        if (is_hold)
        {
            _player_move.Move(axis_x);
        }
    }
}
