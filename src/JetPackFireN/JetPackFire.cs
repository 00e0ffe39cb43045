/*
 * Drives a jet-flame effect with DOTween sequences. AnimeStart shows the flame, plays a sound and
 * begins the weak loop. AnimeWeekLoop, AnimeStrongLoop and AnimeStop each replace one shared
 * sequence with scale and position tweens, either on this transform alone or on a left/right pair
 * of child objects. The state field records the current stage and selects how the weak loop is
 * built. When AnimeStop's move tweens complete, they call JetFireDissapear, which hides the
 * flames, resets state to OFF and, if a pack is linked, starts closing it.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace JetPackFireN
{
	public class JetPackFire : MonoBehaviour {
		public JetPackOpenClose m_JetPack;

		/// <summary>
		/// Taken from the local position in Awake; the single-flame tweens snap back to it.
		/// </summary>
		[SerializeField]private Vector3			m_JetFirePosition;

		private AudioSource[] audioSources;

		public int state;
		public const int state_OFF		= 0;
		public const int state_ON		= 1;
		public const int state_Weak		= 2;
		public const int state_Strong	= 3;

		public JetPackFire.JetType			jetType			=JetPackFire.JetType.Jet1;

		public enum JetType{Jet1,Foot};

		public GameObject  jetL;
		public GameObject  jetR;

		private Vector3   jetLpos;
		private Vector3   jetRpos;

		/// <summary>
		/// Set only when jetL is assigned. jetR must then be assigned too, because Awake reads its
		/// position without a check. The Foot type uses the pair whatever this flag says.
		/// </summary>
		private Boolean    BothJetAnime;

		/// <summary>
		/// Each animation method kills this sequence and builds a new one, so only one stage
		/// animates at a time.
		/// </summary>
		private Sequence seq;

		void Awake () {
			seq 				= DOTween.Sequence();
			m_JetFirePosition 	= this.transform.localPosition;

			state			= state_OFF;

			if(jetL!=null)
			{
				BothJetAnime	= true;
				jetLpos			= jetL.transform.localPosition;
				jetRpos			= jetR.transform.localPosition;
			}
		}
		void Start () {
			// Keeps the flame hidden until AnimeStart activates it.
			this.gameObject.SetActive(false);
		}

		public void AnimeStart(){
			this.gameObject.SetActive(true);

			if(BothJetAnime){
				jetL.SetActive(true);
				jetR.SetActive(true);
			}
			AnimeWeekLoop();

			SingletonMonoBehaviour<SoundManager>.Instance.PlaySe ("fireburst1");
		}
		public void AnimeWeekLoop(){
			seq.Kill();
			seq = DOTween.Sequence();
			// Below Weak means OFF or ON, so this branch is a fresh start. For example, after
			// AnimeStart state is 0, so the flame snaps to its stored position, shrinks and starts
			// the punch jitter. Coming from Strong (3) or Weak (2), only the scale is eased back,
			// with no reset or jitter.
			if(state<state_Weak){

				if (jetType == JetPackFire.JetType.Jet1) {
					if (BothJetAnime) {
						// The zero-duration DOLocalMove snaps each flame to the position stored in
						// Awake before the jitter adds its offsets.
						seq.Append (jetL.transform.DOLocalMove (jetLpos, 0f))			 			.Join (jetL.transform.DOScaleY (0.8f, 0.2f))								.Join (jetL.transform.DOScaleZ (0.8f,	0.2f))								.Join (jetL.transform.DOPunchPosition (new Vector3 (0, 0.03f, 0), 100, 10).SetLoops (-1))
							.Join (jetR.transform.DOLocalMove (jetRpos, 0f))				 			.Join (jetR.transform.DOScaleY (0.8f, 0.2f))								.Join (jetR.transform.DOScaleZ (0.8f,	0.2f))								.Join (jetR.transform.DOPunchPosition (new Vector3 (0, 0.03f, 0), 100, 10).SetLoops (-1));
					}
					else{
						seq.Append (this.transform.DOLocalMove (m_JetFirePosition, 0f)) 			.Join (this.transform.DOScaleY (0.8f, 0.2f))								.Join (this.transform.DOScaleZ (0.8f,	0.2f))								.Join (this.transform.DOPunchPosition (new Vector3 (0, 0.03f, 0), 100, 10).SetLoops (-1));
					}
				}else if(jetType==JetType.Foot){
					seq.Append (jetL.transform.DOLocalMove (jetLpos, 0f))			 			.Join (jetL.transform.DOScaleY (1.2f, 0.6f))								.Join (jetL.transform.DOScaleZ (1.2f,	0.6f))								.Join (jetL.transform.DOPunchPosition (new Vector3 (0, 0.06f, 0), 100, 10).SetLoops (-1))
						.Join (jetR.transform.DOLocalMove (jetRpos, 0f))				 			.Join (jetR.transform.DOScaleY (1.2f, 0.6f))								.Join (jetR.transform.DOScaleZ (1.2f,	0.6f))								.Join (jetR.transform.DOPunchPosition (new Vector3 (0, 0.06f, 0), 100, 10).SetLoops (-1));
				}
	
			}else{
				if(jetType==JetPackFire.JetType.Jet1)
				{
					if(BothJetAnime){
						seq.Append(jetL.transform.DOScaleY(0.8f,	0.2f))												.Join(jetL.transform.DOScaleZ(0.99f, 0.2f))			
						   .Join(jetR.transform.DOScaleY(0.8f,	0.2f))												.Join(jetR.transform.DOScaleZ(0.99f, 0.2f));
					}
					else{
						seq.Append(this.transform.DOScaleY(0.8f,	0.2f))												.Join(this.transform.DOScaleZ(0.99f, 0.2f));
					}
				}else if(jetType==JetType.Foot){
					// Foot flames keep a much larger scale (about 2.8 to 3) than on the fresh
					// start (1.2), and they ease there over 2.2 seconds.
					seq.Append(jetL.transform.DOScaleY(2.8f,	2.2f))												.Join(jetL.transform.DOScaleZ(2.99f, 2.2f))			
						.Join(jetR.transform.DOScaleY(2.8f,	2.2f))												.Join(jetR.transform.DOScaleZ(2.99f, 2.2f));
				}
			}
			// Set last, so a repeated call takes the rescale-only branch.
			state=state_Weak;
		}

		public void AnimeStrongLoop(){

			if (jetType == JetPackFire.JetType.Jet1) {
				seq.Kill ();
				seq = DOTween.Sequence();
				state = state_Strong;
				if (BothJetAnime) {
					// Scaling back to 1 and snapping to the stored position cancels any offset
					// left by the weak loop's punch.
					seq.Append (jetL.transform.DOScale (1f, 0.2f)).Join (jetL.transform.DOLocalMove (new Vector3 (jetLpos.x, jetLpos.y, jetLpos.z), 0f))
						.Join (jetR.transform.DOScale (1f, 0.2f)).Join (jetR.transform.DOLocalMove (new Vector3 (jetRpos.x, jetRpos.y, jetRpos.z), 0f));
				} else {
					seq.Append (this.transform.DOScale (1f, 0.2f)).Join (this.transform.DOLocalMove (new Vector3 (m_JetFirePosition.x, m_JetFirePosition.y, m_JetFirePosition.z), 0f));
				}

			}else if(jetType==JetType.Foot){
				seq.Kill ();
				seq = DOTween.Sequence();
				state = state_Strong;
				// Foot flames grow to 4.3 over 2 seconds, far slower and larger than Jet1's
				// 0.2-second return to 1.
				seq.Append (jetL.transform.DOScale (4.3f, 2f)).Join(jetL.transform.DOLocalMove(new Vector3(jetLpos.x, jetLpos.y, jetLpos.z), 0f))
					.Join (jetR.transform.DOScale (4.3f, 2f)).Join(jetR.transform.DOLocalMove(new Vector3(jetRpos.x, jetRpos.y, jetRpos.z), 0f));
			}



		}



		public void AnimeStop(){
			Debug.Log ("AnimeStop");
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySe ("fireboo1");
			if (jetType == JetPackFire.JetType.Jet1) {
				seq.Kill ();
				seq = DOTween.Sequence();

				if (BothJetAnime) {
					// Each flame rises 0.1 units over 0.4 seconds while its depth shrinks. The
					// move's OnComplete calls JetFireDissapear, which is attached to both moves in
					// the pair case.
					seq.Append(jetL.transform.DOLocalMove(new Vector3(jetLpos.x,  jetLpos.y+0.1f, jetLpos.z),		0.4f).OnComplete(JetFireDissapear))
						.Join (jetL.transform.DOScaleZ (0.72f, 0.2f))
						.Join(jetR.transform.DOLocalMove(new Vector3(jetRpos.x,  jetRpos.y+0.1f, jetRpos.z),		0.4f).OnComplete(JetFireDissapear))
						.Join (jetR.transform.DOScaleZ (0.72f, 0.2f));

				} else {
					seq.Append(this.transform.DOLocalMove(new Vector3(this.m_JetFirePosition.x,  this.m_JetFirePosition.y+0.1f, this.m_JetFirePosition.z),		0.4f).OnComplete(JetFireDissapear))
						.Join (this.transform.DOScaleZ (0.72f, 0.2f));
				}
			}else if(jetType==JetType.Foot){
				seq.Kill ();
				seq = DOTween.Sequence();

				seq.Append(jetL.transform.DOLocalMove(new Vector3(jetLpos.x,  jetLpos.y+0.1f, jetLpos.z),		0.4f).OnComplete(JetFireDissapear))
					.Join (jetL.transform.DOScaleZ (1.2f, 1f))
					.Join(jetR.transform.DOLocalMove(new Vector3(jetRpos.x,  jetRpos.y+0.1f, jetRpos.z),		0.4f).OnComplete(JetFireDissapear))				
					.Join (jetR.transform.DOScaleZ (1.2f, 1f));
			}
		}

		private void JetFireDissapear(){
			Debug.Log("JetFireDis");

			// A single Jet1 flame hides this whole object. Otherwise only the two children are
			// hidden, and this object stays active.
			if(jetType==JetType.Jet1&&!BothJetAnime){
				this.gameObject.SetActive (false);
			}else{
				jetL.SetActive (false);
				jetR.SetActive (false);
			}
			state			= state_OFF;
			seq.Kill ();
			// Hands off to the pack's closing only after the flame has disappeared.
			if(m_JetPack!=null){
				m_JetPack.CloseStart ();
			}
				
		}
	}
}
