using UnityEngine;

/// <summary>
/// Names the game mode that has just begun.
/// </summary>
public class ModeClue : MonoBehaviour
{
    public void Display(game_controller.Game_mode mode)
    {
        GetComponent<TextMesh>().text = mode.ToString();
    }
}
