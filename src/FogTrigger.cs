/*
 * Trigger volume that switches scene fog when the player or a driven car enters. A car counts only
 * if an enabled VehicleStandardInput sits on it or a parent; trigger colliders and other tags are
 * ignored. With FogON it sets black linear fog ending at 70 units; otherwise it turns fog off
 * unless midnight mode is on.
 */
using UnityEngine;


/// <summary>
/// 前に進むとフォグがオンになる
/// フォグがオンのエリアに入ると暗くなってフォグが出る
/// </summary>
public class FogTrigger : MonoBehaviour
{
    [SerializeField]
    bool FogON = false;

    private void OnTriggerEnter(Collider other)
    {
        ///車がOnになっていたらFogONみたいにする
        if (other.CompareTag("Car")) {
            var v = other.GetComponentInParent<EVP.VehicleStandardInput>();
            if (v == null || v.enabled == false)
            {
                Debug.Log("other" + other.name +" null "); 
                return;
            }
        }

        if (other.isTrigger || !(other.CompareTag("Player") || other.CompareTag("Car"))) {
            return;
        }

        if (FogON) {
            RenderSettings.fog = true;
            RenderSettings.fogColor = Color.black;
            RenderSettings.fogMode = FogMode.Linear; //フォグ表示方法 LinearとExponentialとExponentialSquared
            RenderSettings.fogEndDistance = 70; //森に入ると視線方向の70m先のフォグの濃さが1.00
        }

        else
        {
            //フォグをオフにする
            if (!SystemManager.Instance.isMidnightOn)
            {
                RenderSettings.fog = false;
            }
        }
    }
}
