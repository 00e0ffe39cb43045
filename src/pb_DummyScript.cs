using UnityEngine;

/**
 *	Use to have a MonoBehaviour that can create a class instance, or any other behavior
 *	that requires us to get an inst.
 */
[AddComponentMenu("")]
public class pb_DummyScript : MonoBehaviour {}
