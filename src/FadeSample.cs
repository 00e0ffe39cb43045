/*
 * Hands Scene1 to FadeManager.LoadScene with a fade argument of 2.
 */
using UnityEngine;

//フェードのサンプル
public class FadeSample : MonoBehaviour
{
    public void FadeScene()
    {
        FadeManager.Instance.LoadScene("Scene1", 2f);
    }
}
