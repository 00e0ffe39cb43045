/*
 * Hidden singleton canvas that holds one integer between SetInt and GetInt; it reads 0 until set.
 */
using UnityEngine;

public class CanvasPlayVideoAd : MonoBehaviour
{
    public static CanvasPlayVideoAd Instance;

    private int num = 0;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }

    public void SetInt(int i)
    {
        this.num = i;
    }
    public int GetInt()
    {
        return this.num;
    }
}
