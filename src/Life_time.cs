using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's life on the in-game panel. It follows the blood messages that player_move
/// broadcasts, each carrying the life left.
/// </summary>
public class Life_time : MonoBehaviour
{
    [SerializeField]
    private Text _life_text;
    [SerializeField]
    private int _life_max = 10;

    void Awake()
    {
        Messenger<int>.AddListener("ADD_BLOOD", life_show);
        Messenger<int>.AddListener("REMOVE_BLOOD", life_show);
    }

    /// <summary>
    /// Shows a full life, the one every role starts with.
    /// </summary>
    public void init()
    {
        life_show(_life_max);
    }

    private void life_show(int life)
    {
        _life_text.text = life.ToString();
    }
}
