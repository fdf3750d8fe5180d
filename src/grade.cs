using UnityEngine;

/// <summary>
/// The score a broken block or group gives, shown above it.
/// </summary>
public class grade : MonoBehaviour
{
    public void show(float score)
    {
        GetComponent<TextMesh>().text = score.ToString("0");
    }
}
