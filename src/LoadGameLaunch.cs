/*
 * Runs once, on its first Update. It logs a girl cloth colour before and after
 * CharaMakeManager.ChangeGender, prepares the character with MakeTPC_Ready, asks FadeManager to
 * load "Launch" with a 0.1 fade, then disables itself.
 */
using UnityEngine;

public class LoadGameLaunch : MonoBehaviour
{
    bool Initialize;

    private void Update()
    {
        if (Initialize == false)
        {
            Debug.Log("Girl L  Color" + 0 + " =" + CharaMakeManager.Instance.GetChangeColor(CharaMakeManager.Instance.ClothMateColorGirl[CharaMakeManager.Instance.ClothNum[1] ,0]));
            Initialize = true;
            CharaMakeManager.Instance.ChangeGender();


            Debug.Log("Girl L2  Color" + 0 + " =" + CharaMakeManager.Instance.GetChangeColor(CharaMakeManager.Instance.ClothMateColorGirl[CharaMakeManager.Instance.ClothNum[1], 0]));
            CharaMakeManager.Instance.MakeTPC_Ready();

            FadeManager.Instance.LoadScene("Launch", 0.1f);
            this.enabled = false; 
        }
    }
}
