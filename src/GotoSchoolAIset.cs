/*
 * Holds one CharacterAI_Set reference; only one such component is allowed per GameObject.
 */
using UnityEngine;
using Photon.Pun;

[DisallowMultipleComponent()]
public class GotoSchoolAIset : MonoBehaviour
{
	public CharacterAI_Set GotoSchoolAI;
}
