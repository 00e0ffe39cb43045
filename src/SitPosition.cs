/*
 * Declares an empty animator state behaviour with no overridden callbacks.
 */
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;

public class SitPosition : StateMachineBehaviour
{
}
