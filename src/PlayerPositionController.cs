using System;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
#endif

public class PlayerPositionController : MonoBehaviourPunCallbacks, IPunObservable
{
    //脸部矫正位置
    public Transform faceParent;
    GameObject faceExitObj;

    /// <summary>
    /// 绑定类型（男女）
    /// </summary>
    public SexType m_Type;

    /// <summary>
    /// 记录选角时设计的模型名称
    /// </summary>
    public string SetBodyName;




    private void Awake()
    {
        //记录身体名称，目前性别在名称中包括
        if (base.photonView.Owner == null || !DestroyManager.Instance.isOnLine)
        {
            return;
        }

        faceParent = this.gameObject.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
        if (this.name.IndexOf("_dog") > 0 || this.name.IndexOf("_cat") > 0)
        {
            this.transform.localScale = new Vector3(0.87f, 0.87f, 0.87f);
        }
        SetBodyName = this.name;
        if (base.photonView.InstantiationData != null)
            this.name = base.GetComponent<PhotonView>().Owner.NickName + "|" + this.name + "|" + base.photonView.InstantiationData[1].ToString();
        else
        {
            //InstantiationData is Empty,Maybe (男女性别没有生成出来，那么会影响服装和脸出现问题。马上上线的研发和服务器)
            Debug.LogError("传递身体数据出现问题");
            this.name = base.GetComponent<PhotonView>().Owner.NickName + "|" + this.name + "|" + DestroyManager.Instance.PlayerIndex;
        }



        if (base.photonView.IsMine)
        {
            switch (m_Type)
            {
                case SexType.boy:
                    DestroyManager.Instance.BoyName = this.name;
                    break;
                case SexType.girl:
                    DestroyManager.Instance.GirlName = this.name;
                    DestroyManager.Instance.CurrentPlayerName = this.name;
                    DestroyManager.Instance.CurrentPlayerSix = SexType.girl.ToString();
                    break;
            }
        }


        //绑定脸
        if (SetBodyName.IndexOf("_dog") > 0 || SetBodyName.IndexOf("_cat") > 0)
        {//猫狗皮肤
            if (base.photonView.InstantiationData != null)
            {
                if (int.Parse(base.photonView.InstantiationData[0].ToString()) == (int)SexType.girl)//该角色模型是女性
                {
                    faceExitObj = GameObject.Find(base.photonView.Owner.NickName + "_girl_face_" + DestroyManager.Instance.PlayerIndex);
                }
                else if (int.Parse(base.photonView.InstantiationData[0].ToString()) == (int)SexType.boy)
                {
                    faceExitObj = GameObject.Find(base.photonView.Owner.NickName + "_boy_face_" + DestroyManager.Instance.PlayerIndex);
                }
            }
            else
            {
                Debug.LogError("猫狗皮肤 Error");
                faceExitObj = GameObject.Find(base.photonView.Owner.NickName + "_" + m_Type.ToString() + "_face_" + DestroyManager.Instance.PlayerIndex);
            }

        }
        else
        {
            faceExitObj = GameObject.Find(base.photonView.Owner.NickName + "_" + m_Type.ToString() + "_face_" + DestroyManager.Instance.PlayerIndex);
        }

        if (faceExitObj == null)
        {
            //默认脸
            faceExitObj = GetDefaultFaceObj();
        }
        else
        {
            GameObject DefaultFaceObj = GetDefaultFaceObj();
            if (DefaultFaceObj != null)
                DefaultFaceObj.SetActive(false);
        }

        //绑定脸模型位置
        faceExitObj.transform.SetParent(faceParent);//头部挂脸
        faceExitObj.GetComponent<FacePositionController>().InitPos();//重置最新位置

    }

    public GameObject GetDefaultFaceObj()
    {
        GameObject res = null;
        if (SetBodyName.IndexOf("_dog") > 0 || SetBodyName.IndexOf("_cat") > 0)
        {//猫狗皮肤
            if (base.photonView.InstantiationData != null)
            {
                if (int.Parse(base.photonView.InstantiationData[0].ToString()) == (int)SexType.girl)//该角色模型是女性
                {
                    res = GameObject.Find(base.photonView.Owner.NickName + "_girl_face_No_" + DestroyManager.Instance.PlayerIndex);
                }
                else if (int.Parse(base.photonView.InstantiationData[0].ToString()) == (int)SexType.boy)
                {
                    res = GameObject.Find(base.photonView.Owner.NickName + "_boy_face_No_" + DestroyManager.Instance.PlayerIndex);
                }
            }
            else
            {
                Debug.LogError("猫狗皮肤 Error");
                res = GameObject.Find(base.photonView.Owner.NickName + "_" + m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex);
            }

        }
        else
        {
            res = GameObject.Find(base.photonView.Owner.NickName + "_" + m_Type.ToString() + "_face_No_" + DestroyManager.Instance.PlayerIndex);
        }

        return res;
    }
    #region 属性定义
    public enum SexType
    {
        boy,
        girl
    }


    #endregion

    #region pun网络



    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
    #endregion
}
