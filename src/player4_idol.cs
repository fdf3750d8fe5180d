using System.Collections;
using UnityEngine;

/// <summary>
/// An afterimage of player4's blink. It fades from opaque to clear, then deactivates so that the
/// object pool hands it out again.
/// </summary>
public class player4_idol : MonoBehaviour
{
    public void Color_a_lerp(float time)
    {
        gameObject.SetActive(true);
        StartCoroutine(color_a_lerp(time));
    }

    IEnumerator color_a_lerp(float time)
    {
        SpriteRenderer _sprite = GetComponent<SpriteRenderer>();
        Color _color = _sprite.color;
        float _time = 0.0f;
        while (_time / time < 1)
        {
            _time = _time + Time.deltaTime;
            _sprite.color = new Color(_color.r, _color.g, _color.b, Mathf.Lerp(1.0f, 0.0f, _time / time));
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
