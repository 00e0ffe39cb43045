/*
 * Restores lighting when a "Player"-tagged collider enters this trigger. LightReset is also called
 * through the static Instance during Event_TeddyShowBegin's teardown.
 */
using UnityEngine;

public class Event_TeddyShowExitLightReset : MonoBehaviour
{
    public static Event_TeddyShowExitLightReset Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void OnTriggerEnter(Collider col)
    {
        //プレイヤーが接触したら
        if (col.tag != "Player")
        {
            return;
        }
        LightReset();
    }

    public void LightReset()
    {
        //ライト初期化
        if (SystemManager.Instance.LightChanged)
        {
            SystemManager.Instance.LightReset(1f);

            //スポットライト終了
            SystemManager.Instance.SpotLightShow.SetActive(false);
            SystemManager.Instance.Play_BGM_Yuenchi();

        }
        else
        {
            if (SystemManager.Instance.skyboxID != 0)//隠しエリアの日照のみ任意色をかける
            {
                SystemManager.Instance.LightUpDown(new Color(0.7f, 0.7f, 0.7f, 1f), 1f);
                SystemManager.Instance.LightChanged = true;
            }
        }
    }
}
