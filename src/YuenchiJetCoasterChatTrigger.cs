/*
 * Makes seated riders say a localized line as they pass this trigger, and at some points changes
 * expression, mood or look-at IK. mType picks the ride and Snum the point on it; the line depends
 * on the speaker's CharacterStatus.Sex, 0 or 1. Except on Balloon, only Sit-layer colliders whose
 * SitObject reports sitting qualify, and the ChatEvents beneath that SitObject speak. On Balloon
 * any collider qualifies, and one without a SitObject speaks through its own ChatEvent components.
 */
using UnityEngine;

public class YuenchiJetCoasterChatTrigger : MonoBehaviour {
	/// <summary>
	/// Point on the ride. JetCoaster handles 0, 1, 3, 4, 8, 9, 10 and 11; Balloon handles 0 and 11;
	/// FreeFall handles 0, 1 and 11. Other values produce nothing.
	/// </summary>
	[SerializeField]
	int Snum;
	/// <summary>
	/// CoffeeCup and SwanBoat have no branch below, so a trigger set to them says nothing.
	/// </summary>
	public enum Type { JetCoaster,CoffeeCup,Balloon ,FreeFall,SwanBoat}

	[SerializeField]
	Type mType;



	void OnTriggerEnter(Collider other)
	{
        // The layer filter is bypassed for Balloon.
        if (LayerMask.LayerToName(other.gameObject.layer) != "Sit" && mType != Type.Balloon)
        {
            return;
        }
        Opsive.ThirdPersonController.SitObject sit = other.GetComponent<Opsive.ThirdPersonController.SitObject>();
        if ((sit != null && sit.isSitting() )|| mType==Type.Balloon)
        {
            ChatEvent[] obj;

            if (sit != null)
                obj = sit.GetComponentsInChildren<ChatEvent>();//子供にあるやつを取得
            else
                obj = other.GetComponents<ChatEvent>();//自分にあるやつを取得
            // Unity returns an empty array when no ChatEvent is found, so the loop then just runs
            // zero times.
            if (obj == null) { return; }
            for (int w = 0; w < obj.GetLength(0); w++)
            {
                // Sex is read from the same object as the ChatEvent. A value other than 0 or 1
                // gets only the lines shared by all riders, at JetCoaster 4, 8, 10 and 11.
                int sex = obj[w].GetComponent<CharacterStatus>().Sex;
                if (mType==Type.JetCoaster)
                {
                    if (Snum == 0)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("よし、行くぞ！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("しゅっぱつー！"), 5);
                        }

                    }
                    if (Snum == 1)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ふはは！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("のぼるよー！"), 5);
                        }
                    }
                    if (Snum == 3)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("おぉうー！！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("くるーくるよー！！"), 5);
                        }
                    }
                    if (Snum == 4)
                    {
                        // Every rider gets the same line here; only sex 1 also plays the scream
                        // voice.
                        obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ほんぎゃぇぃー！！"), 5);
                        if (sex == 1)
                            SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice("hito_ge_himei01_Short_m");
                    }
                    if (Snum == 8)
                    {
                        obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("またのぼるー！？"), 5);
                    }
                    if (Snum == 9)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("うおぉー！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("おそらがぎゃくになったよ！あはは！"), 5);
                            // Only sex 1 riders smile at this point.
                            CharacterStatus charaS = obj[w].GetComponent<CharacterStatus>();
                            if (charaS != null)
                                charaS.SetShapeSmile(0);
                        }


                    }
                    if (Snum == 10)
                    {
                        obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("ひっひっふー！"), 5);
                    }
                    if (Snum == 11)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("楽しかったな！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("あー、楽しかった！"), 5);

                        }
                        // At the end of the ride every rider smiles and gains 2 mood, whatever its
                        // sex.
                        CharacterStatus charaS = obj[w].GetComponent<CharacterStatus>();
                        if (charaS != null)
                        {
                            charaS.SetShapeSmile(0);
                            charaS.AddMood(2);
                        }

                    }
                }

                if (mType == Type.Balloon)
                {
                    if (Snum == 0)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("おお、高いなー。"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("たかーい！"), 5);
                        }

                        // Disables the speaker's look-at IK if present; FreeFall point 0 does the
                        // same.
                        RootMotion.FinalIK.LookAtIK ik = obj[w].GetComponent<RootMotion.FinalIK.LookAtIK>();
                        if (ik != null)
                            ik.enabled = false;
                    }
                    if (Snum == 11)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("楽しかったな！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("あー、楽しかった！"), 5);
                        }
                        CharacterStatus charaS = obj[w].GetComponent<CharacterStatus>();
                        if (charaS != null)
                        {
                            // Balloon and FreeFall reset the shape before smiling, which the
                            // JetCoaster ending does not do.
                            charaS.SetShapeReset();
                            charaS.SetShapeSmile(0);
                            charaS.AddMood(2);
                        }

                    }
                }

                if (mType == Type.FreeFall)
                {
                    if (Snum == 0)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("おお、高いなー。"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("たかーい！"), 5);
                        }
                        RootMotion.FinalIK.LookAtIK ik = obj[w].GetComponent<RootMotion.FinalIK.LookAtIK>();
                        if (ik != null)
                            ik.enabled = false;
                    }
                    if (Snum == 1)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("うおぉーっ！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("きゃーっ！！"), 5);
                            // The scream plays once for each sex 1 rider, so two such riders play
                            // it twice.
                            SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice("hito_ge_himei01_Short_m");

                        }
                        CharacterStatus charaS = obj[w].GetComponent<CharacterStatus>();
                        if (charaS != null)
                        {
                            charaS.SetShapeSmile(0);
                            charaS.SetShapeMouthOpen(0);
                        }
                    }
                    if (Snum == 11)
                    {
                        if (sex == 0)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("楽しかったな！"), 5);
                        }
                        else if (sex == 1)
                        {
                            obj[w].Chat(SingletonMonoBehaviour<Localize>.Instance.FindChat("あー、楽しかった！"), 5);
                        }
                        CharacterStatus charaS = obj[w].GetComponent<CharacterStatus>();
                        if (charaS != null)
                        {
                            charaS.SetShapeReset();
                            charaS.SetShapeSmile(0);
                            charaS.AddMood(2);
                        }
                    }
                }

            }
        }
    }
}
