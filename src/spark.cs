using UnityEngine;

/// <summary>
/// The flash where a shot ends. It removes itself once its short effect has played.
/// </summary>
public class spark : MonoBehaviour
{
    [SerializeField]
    private float _effect_time = 0.3f;

    public void not_die()
    {
        Destroy(gameObject, _effect_time);
    }
}
