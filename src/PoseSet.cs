using UnityEngine;


/// <summary>
/// Applies the chosen pose once on the first frame after Start, then disables itself.
/// </summary>
public class PoseSet : MonoBehaviour {
    public enum Type
    {
        Drive,
    }

    [SerializeField]
    private Type mType;

    RagdollGenerater mRagdollG;

    // Use this for initialization
    void Start () {
        mRagdollG = GetComponent<RagdollGenerater>();
    }
	
	// Update is called once per frame
	void Update () {
        if (mType == Type.Drive) mRagdollG.PoseDrive();
        enabled = false;
	}
}
