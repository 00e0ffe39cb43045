/*
 * Captures an Image's current colour and runs a frame countdown. ColorAnimeStart reads the Image
 * on this GameObject into rm, gm, bm and am, raises ColorAnime and enables the component. Update
 * then decrements the loop field each frame, and when it reaches exactly zero clears the flag and
 * disables itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAnimation : MonoBehaviour
{
    bool ColorAnime;
    float rm;
    float gm;
    float bm;
    float am;
    int loop;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (ColorAnime == true)
        {
            loop--;

            if (loop == 0)
            {
                ColorAnime = false;
                this.enabled = false;
            }
        }
    }

    public void ColorAnimeStart(float r, float g, float b, float a, float speed, int loop)
    {

        Image image;
        image = GetComponent<Image>();
        rm = image.color.r;
        gm = image.color.g;
        bm = image.color.b;
        am = image.color.a;


        ColorAnime = true;
        this.enabled = true;
    }

}
