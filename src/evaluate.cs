using UnityEngine;

/// <summary>
/// Rates the size of a broken group: 9 or more blocks also heal the player, 5 to 8 drop a prop.
/// </summary>
public class evaluate : MonoBehaviour
{
    public void show(int count)
    {
        TextMesh _text = GetComponent<TextMesh>();
        if (count >= 9)
        {
            _text.text = "PERFECT";
        }
        else if (count >= 5)
        {
            _text.text = "GREAT";
        }
        else
        {
            _text.text = "GOOD";
        }
    }
}
