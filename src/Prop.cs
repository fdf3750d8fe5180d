using UnityEngine;

/// <summary>
/// A prop that falls onto the blocks. Touched by the player, it applies its effect and is removed;
/// the colour props also show what they did above the player.
/// </summary>
public class Prop : MonoBehaviour
{
    public enum Prop_ID { blue, green, orange, purple, hit }

    public Prop_ID prop_ID;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 9)
        {
            player_move _player_move = collision.gameObject.GetComponent<player_move>();
            switch (prop_ID)
            {
                case Prop_ID.blue:
                    _player_move.property_show(_player_move.add_move_speed(0.4f), prop_ID);
                    break;
                case Prop_ID.green:
                    _player_move.send_AddBlood();
                    _player_move.property_show("BLOOD UP", prop_ID);
                    break;
                case Prop_ID.orange:
                    _player_move.property_show(_player_move.add_arms_power(0.2f), prop_ID);
                    break;
                case Prop_ID.purple:
                    _player_move.property_show(_player_move.add_gravity_leap_size(), prop_ID);
                    break;
                case Prop_ID.hit:
                    _player_move.send_RemoveBlood();
                    break;
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Halts the prop where it is when the round stops.
    /// </summary>
    public void stop()
    {
        Rigidbody2D _rigidbody = GetComponent<Rigidbody2D>();
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.gravityScale = 0;
    }
}
