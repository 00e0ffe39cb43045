// Stand-in for the PUN 2 demo and utility pieces the game uses: PunBasics' LoaderAnime and
// PlayerNameInputField (with the game's isAccordName), and the Asteroids/UtilityScripts namespaces.
using UnityEngine;
using UnityEngine.UI;

namespace Photon.Pun.Demo.PunBasics
{
    public class LoaderAnime : MonoBehaviour
    {
        public float speed = 180f;
        [SerializeField]
        private GameObject particles;
        private bool isAnimating;

        private void Update()
        {
            if (isAnimating)
            {
                transform.Rotate(0f, 0f, speed * Time.deltaTime);
            }
        }

        public void StartLoaderAnimation()
        {
            isAnimating = true;
            if (particles != null)
            {
                particles.SetActive(true);
            }
        }

        public void StopLoaderAnimation()
        {
            isAnimating = false;
            if (particles != null)
            {
                particles.SetActive(false);
            }
        }
    }

    // Sits on the name InputField: a non-blank name is accepted (isAccordName), becomes the nickname
    // and is saved as PlayerPrefs "PlayerName".
    [RequireComponent(typeof(InputField))]
    public class PlayerNameInputField : MonoBehaviour
    {
        public static bool isAccordName;

        private void Start()
        {
            InputField field = GetComponent<InputField>();
            field.text = PlayerPrefs.GetString("PlayerName", "");
            SetPlayerName(field.text);
            field.onValueChanged.AddListener(SetPlayerName);
        }

        public void SetPlayerName(string value)
        {
            isAccordName = !string.IsNullOrWhiteSpace(value);
            if (isAccordName)
            {
                PhotonNetwork.NickName = value;
                PlayerPrefs.SetString("PlayerName", value);
            }
        }
    }
}

// Imported by HairPositionController and others; they take nothing from them.
namespace Photon.Pun.Demo.Asteroids
{
}

namespace Photon.Pun.UtilityScripts
{
}
