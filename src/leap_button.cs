using UnityEngine;

/// <summary>
/// The jump button of the touch controls. A press jumps; holding it softens the fall, which only
/// player4 uses, and letting go restores the fall.
/// </summary>
public class leap_button : MonoBehaviour
{
    private player_move _player_move;
    private bool is_hold;

    public void set_player_move(player_move _player)
    {
        _player_move = _player;
    }

    public void On_down()
    {
        is_hold = true;
        _player_move.leap();
    }

    public void On_up()
    {
        is_hold = false;
        _player_move.reg_land_sped();
    }

    void Update()
    {
        if (is_hold)
        {
            _player_move.les_land_sped();
        }
    }
}
