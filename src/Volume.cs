using UnityEngine;
using UnityEngine.Audio; // 必須


public class Volume : MonoBehaviour
{

    public AudioMixer mixer;

    /// <summary>
    /// Each value goes unchanged to the exposed mixer parameter of that name, which must match the
    /// mixer asset.
    /// </summary>
    public void ChangeBGMVolume(float vol)
    {
        mixer.SetFloat("BGMVolume", vol);
    }

    public void ChangeSEVolume(float vol)
    {
        mixer.SetFloat("SSEVolume", vol);
    }

    public void ChangeVoiceVolume(float vol)
    {
        mixer.SetFloat("VoiceVolume", vol);
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


}
