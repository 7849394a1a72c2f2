using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a full-screen black Image. BeginFade(1) fades to black and BeginFade(-1) back, each in
/// about a second.
/// </summary>
public class Fading : MonoBehaviour
{
    public float FadeSpeed = 1f;

    private int FadeDirection = -1;
    private float Alpha;

    public void BeginFade(int direction)
    {
        FadeDirection = direction;
    }
    void Update()
    {
        Alpha = Mathf.Clamp01(Alpha + FadeDirection * FadeSpeed * Time.deltaTime);
        GetComponent<Image>().color = new Color(0, 0, 0, Alpha);
    }
}
