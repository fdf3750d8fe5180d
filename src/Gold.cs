using UnityEngine;

/// <summary>
/// A coin dropped by a gold block. The player collects it by touching it; falling blocks and the
/// end of a round remove it.
/// </summary>
public class Gold : MonoBehaviour
{
    private data_controller _data_controller;

    public void set_data_controller(data_controller my_data)
    {
        _data_controller = my_data;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 9)
        {
            _data_controller.add_money(1);
            Die();
        }
    }

    public void Die()
    {
        Destroy(gameObject);
    }
}
