/*
 * Keeps a panel with a health slider, a name and a chat bubble over a character while a chat line
 * lasts and the character is in range of the player and rendered. ShowUI has to run first: it sets
 * the follow distance, the target transform, the height offset, the health source and the slider
 * range, and it enables the component. Each FixedUpdate counts ChatVisibleTime down and checks the
 * squared distance to the SystemManager player against distance squared. If the character is
 * visible, it places the panel according to the canvas render mode; if not, it hides the panel or
 * tears it down. A character that is close but out of range or not rendered can still have its
 * line shown in the separate Jimaku subtitle object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Opsive.ThirdPersonController.UI
{
    [DisallowMultipleComponent]
    public class ChatHP_UI : MonoBehaviour
    {
        /// <summary>
        /// Applied in Awake, so the object starts inactive unless this is true; ShowUI can activate
        /// it later.
        /// </summary>
        public bool ActiveOnStart = false;


        //カメラから見て奥側になるときはtrue
        private bool _isVisible = false;
        /// <summary>
        /// True while the chat line goes to the subtitle instead of the bubble; DestroyUI reads it
        /// to decide whether to park the subtitle.
        /// </summary>
        private bool JimakuON = false;

        //HPゲージのオフセット
        private Vector3 offset = new Vector3(0f, 0.22f, 0f);

        /// <summary>
        /// UIを所有する親の「Canvas」
        /// </summary>
        [SerializeField]
        private Canvas canvas;
        private RectTransform canvasRectTfm;
        private RectTransform myRectTfm;        
        /// <summary>
        /// Set by ShowUI and squared in FixedUpdate; while it is zero, any distance above zero
        /// counts as out of range.
        /// </summary>
        private float distance;

        /// <summary>
        /// UIを表示するキャラクターの頭などのTransform
        /// </summary>
        [SerializeField]
        private Transform TargetPosition; //HPバーが追従するターゲット位置
        [SerializeField]
        private HumanBodyBones targetBone = HumanBodyBones.Head; //HPバーの追従対象とするボーン。

        [Tooltip("The character that the UI should monitor. Can be null")]
        [SerializeField]
        public GameObject m_Character;
        [Tooltip("Should the health be monitored? If false the shield will be monitored")]
        [SerializeField]
        protected bool m_MonitorHealth = true;

        //ネームUIもすけるならインスペクターから入れても良いが不要なら消すこと。
        public Text NameText;//指定したオブジェクトのName表示
        public Text ChatText;
        public GameObject Jimaku;
        /// <summary>
        /// Start position saved so the subtitle can return there after being parked at y -500.
        /// </summary>
        private Vector3 JimakuPosition;

        public Health m_Health;//プレイヤーのヘルス、２D３Dの表示
        private Slider m_Slider;
        /// <summary>
        /// Full chat duration in seconds; the subtitle needs more than a tenth of it left, so 15
        /// gives a 1.5 s threshold.
        /// </summary>
        public float ChatVisibleTimeMax = 15;

        private GameObject m_ChatDialog;
        private GameObject m_All_UI;
        [SerializeField]
        private IsRendered body_isRender;
        /// <summary>
        /// Seconds left for the current line; once it reaches zero while the panel is not shown,
        /// the UI is torn down.
        /// </summary>
        public float ChatVisibleTime;
         

        /// <summary>
        /// Start is deferred until the object is active and enabled, for example through ShowUI.
        /// </summary>
        private void Awake()
        {            
            //指定したオブジェクトのアクティブをここで適切に決める
            gameObject.SetActive(ActiveOnStart);
        }


        private void Start()
        {           
            // Jimaku must be assigned, because Start reads its transform immediately.
            JimakuPosition = Jimaku.transform.position;

            //canvasのRectTransformの情報を取得
            //UIをワールド座標にする場合に利用
            canvasRectTfm = canvas.GetComponent<RectTransform>();

            //自身のRectTransformの情報を取得
            myRectTfm = GetComponent<RectTransform>();

            //参照したオブジェクトのをスライダーを拾う
            m_Slider = GetComponent<Slider>();

            //実際にSceneに入れてるオブジェクトからとる
            NameText = gameObject.transform.Find("Name").gameObject.GetComponent<Text>();
            if (NameText == null)
            {
                Debug.Log("NameText Null");
            }

            // The chat text is looked up under the bubble child by path.
            this.ChatText = gameObject.transform.Find("Fukidashi/ChatText").gameObject.GetComponent<Text>();

            if (m_Character != null)
            {
                m_Health = m_Character.GetComponent<Health>();
            }
        }

        /// <summary>
        /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown advances
        /// once per physics step.
        /// </summary>
        public void FixedUpdate()
        {            
            if (m_Character == null)
            {
                // A missing character ends the UI for good.
                DestroyUI();
                return;
            }
            

            //Nullエラーを防止するため
            if (TargetPosition == null || NameText.text.Length <= 0)
            {
                // An empty name, which DestroyUI leaves behind, also stops the update here.
                return;
            }
            //まだテキストが残っていたら残り表示時間を減らす。
            if (ChatVisibleTime > 0)
            {
                ChatVisibleTime -= (1 * Time.deltaTime);
            }

            //ターゲット位置（頭上）のワールド座標
            //あたり判定用のビジブル境界線との計算に使う
            var targetWorldPos = TargetPosition.position;

            //プレイヤーが死んで居ない可能性を排除したい
            if (SystemManager.Instance.m_Character == null)
            {
                // Without a player there is no distance to measure, so the panel stays where it
                // is.
                return;
            }
                        
            var player = SystemManager.Instance.m_Character.transform.position;

            //対象オブジェクトから距離を求める
            float sqrMagXZ = (targetWorldPos - player).sqrMagnitude;


            //誰かのカメラや、自身のカメラの中にあるかを判定。
            if (sqrMagXZ > distance * distance || (body_isRender != null && !body_isRender._isRendered))
            {
                //見失ったときは正面を向かせる方向、存在を消す
                _isVisible = false;

                //近すぎて世界が見れないときは吹き出しを表示します
                if (sqrMagXZ < 25f && ChatVisibleTime > ChatVisibleTimeMax/10)
                {
                   
                    // Distance under 5 (squared 25) with enough time left, e.g. 3 units away with
                    // 2 s of 15 remaining, shows the subtitle.
                    JimakuON = true;
                }
                else
                {
                    JimakuON = false;
                }
            }
            else
            {
                JimakuON = false;
                // In range, and either rendered or with no IsRendered component found.
                _isVisible = true;
                
                
            }
       
            if (JimakuON)
            {              
                // The text is copied every step, so the subtitle follows changes to the bubble
                // text.
                Jimaku.GetComponent<Text>().text = ChatText.text;
                Jimaku.transform.position = JimakuPosition;
            }
            else
            {
                // The subtitle is parked off screen rather than deactivated.
                Jimaku.transform.position = new Vector3(0,-500,0);
            }

            if (_isVisible && ChatVisibleTime > 0)
            {
                if (m_Health != null)
                {
                    // The slider tracks current health against the MaxHealth range set in ShowUI.
                    m_Slider.value = this.m_Health.CurrentHealth;
                }
                //表示位置を更新
                switch (canvas.renderMode)
                {
                    case RenderMode.ScreenSpaceCamera:

                        // The head point raised by offset is projected to screen pixels with the
                        // main camera.
                        var viewportPos = RectTransformUtility.WorldToScreenPoint(Camera.main, targetWorldPos + offset);
                        Vector2 recttfpos;

                        //ビューポート座標→canvas上のローカル座標系へ
                        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTfm, viewportPos, Camera.main, out recttfpos);
                        // The screen point is converted into canvas-local coordinates, because
                        // this canvas renders through a camera.
                        myRectTfm.localPosition = recttfpos;
                        break;

                    case RenderMode.ScreenSpaceOverlay:
                        // An overlay canvas uses screen pixels directly.
                        myRectTfm.position = RectTransformUtility.WorldToScreenPoint(Camera.main, targetWorldPos + offset);

                        break;

                    case RenderMode.WorldSpace:
                        // In world space only the rotation is updated here; the position is left
                        // as it is.
                        myRectTfm.LookAt(Camera.main.transform);
                        break;//カメラの方向を向かせている
                }
            }
            else//チャットのセリフが終わったら、表示をやめる
            {
                //見えなくなったら消す
                if (ChatVisibleTime > 0)
                {
                    // Time remains, so only the position changes and the texts are kept for when
                    // the character is visible again.
                    HideUI();
                }
                else
                {
                    DestroyUI();
                }
            }
        }



        //HPを非表示にする。記憶は有効
        public void HideUI()
        {
            // Moving off screen keeps FixedUpdate running, so the panel can come back.
            myRectTfm.position = new Vector3(-6000, -2000, 0);
        }

        //味方用体力のUIを消去。
        public void DestroyUI()
        {
            NameText.text = string.Empty;
            myRectTfm.position = new Vector3(-6000, -2000, 0);

            // Disabling stops FixedUpdate until ShowUI enables the component again.
            this.enabled = false;
            if (JimakuON)
            {
                Jimaku.transform.position = new Vector3(0, -500, 0);
            }
        }

        /// <summary>
        /// UIを表示する
        /// </summary>
        /// <param name="show"></param>
        /// <param name="offy"></param>
        /// <param name="dis"></param>
        /// <param name="trm"></param>
        public void ShowUI(bool show, float offy, float dis = 5.0f, Transform trm = null)
        {
            // Defaults to 5 units, which is also the subtitle cutoff distance.
            distance = dis;

            this.gameObject.SetActive(show);

            // m_Character must be set before this call; every lookup below reads it.
            this.body_isRender = this.m_Character.GetComponentInChildren<IsRendered>();
            //ターゲットとなるキャラクター情報取得
            Animator animator = this.m_Character.GetComponent<Animator>();
            if (trm != null)
            {
                // Priority: explicit transform, then the animator bone, then the character root.
                TargetPosition = trm;
            }
            else if (animator != null)
            {
                // GetBoneTransform gives null for non-humanoid rigs or missing bones, which the
                // fallback below handles.
                TargetPosition = animator.GetBoneTransform(targetBone);
            }

            //アニメーションから見つからなかった時の対策
            if (TargetPosition == null)
            {
                TargetPosition = this.m_Character.transform;
            }
            //HPゲージのオフセット指定

            this.offset.y = offy;


            m_Health = this.m_Character.GetComponent<Health>();
            if (m_Slider == null)
            {
                m_Slider = GetComponent<Slider>();
            }
            // The character needs a Health component, since its MaxHealth sets the slider range.
            m_Slider.maxValue = m_Health.MaxHealth;
            this.enabled = true;
        }
    }
}
