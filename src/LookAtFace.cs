using UnityEngine;

public class LookAtFace : MonoBehaviour

{

    [SerializeField]
    private Transform Target;

    private float eulerAngleX;
    private float eulerAngleY;
    private float min = -30.0f;
    private float max = 30.0f;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
        if (Target == null)
        {
            return;
        }

        // Points this object's forward axis at the target every frame; without a target, the last
        // orientation stays.
        var lookPos = Target.position;
        transform.LookAt(lookPos);


    }
}
