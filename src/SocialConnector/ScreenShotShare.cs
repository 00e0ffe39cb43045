/*
 * Captures the screen to a PNG under the persistent data path, waits until the file exists, then
 * shares it with a language-dependent hashtag and reactivates a canvas through SystemManager.
 * Instance points at the most recently awakened component.
 */
using UnityEngine;
using System.Collections;

namespace SocialConnector
{
    public class ScreenShotShare : MonoBehaviour
    {
        public static ScreenShotShare Instance;

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
           
        }


        public void StartScreenShot()
        {
            StartCoroutine(_Share());


        }

        public IEnumerator _Share()
        {
            
            string imgPath = Application.persistentDataPath + "/image.png";  //Unityで使用  
            // Deleting first means the wait loop below cannot be satisfied by an earlier capture.
            System.IO.File.Delete(imgPath);


            ScreenCapture.CaptureScreenshot("image.png");
            while (!System.IO.File.Exists(imgPath))
            {
                yield return null;
            }

            //シェア内容を入れていく  
            string text = " #SAKURA_School_Simulator ";
            if(SingletonMonoBehaviour<Localize>.Instance.CurrentLanguage == "Japanese"){
                text = " #サクラスクールシミュレーター ";
            }
            
            string url = string.Empty;
            //各SNSダイアログを表示  

            SocialConnector.Share(text, url, imgPath);

            SystemManager.Instance.SousaCanvasActive(true);

        }

    }
}
