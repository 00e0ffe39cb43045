using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

public class LoadGameLaunchNew : MonoBehaviour
{
    bool Initialize;
    void Update()
    {
        if (DestroyManager.Instance.isOnLine)
        {
            if (!Initialize)
            {
                Debug.Log("Girl L  Color" + 0 + " =" + CharaMakeManager.Instance.GetChangeColor(CharaMakeManager.Instance.ClothMateColorGirl[CharaMakeManager.Instance.ClothNum[1], 0]));
                Initialize = true;
                CharaMakeManager.Instance.ChangeGender();
                Debug.Log("Girl L2  Color" + 0 + " =" + CharaMakeManager.Instance.GetChangeColor(CharaMakeManager.Instance.ClothMateColorGirl[CharaMakeManager.Instance.ClothNum[1], 0]));

                CharaMakeManager.Instance.MakeTPC_Ready();
                this.enabled = false;
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
