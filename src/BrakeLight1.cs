/*
 * Enables this object's renderer only while the linked car's BrakeInput is above zero, checking on
 * every frame.
 */
using UnityEngine;

public class BrakeLight1 : MonoBehaviour
{
    public PlayCar.PlayerCar car;
    Renderer m_Renderer;

    void Start()
    {
        m_Renderer = GetComponent<Renderer>();
    }

    void Update()
    {
        //ブレーキを入れた時、ブレーキを光らせる
        if (car.BrakeInput > 0)
        {
            m_Renderer.enabled = true;
        }
        else if (car.BrakeInput <= 0)
        {
            m_Renderer.enabled = false;
        }
    }
}
