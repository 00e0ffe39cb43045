// Stand-in for Final IK (RootMotion.FinalIK; RootMotion.Demos.FBIKBoxing): the IK components and
// solvers the game sets up; plain, each solver keeps its values and, on Update (each LateUpdate of an
// enabled component), takes its target's position and calls OnPostUpdate. Bones are not bent here.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public enum FullBodyBipedChain { LeftArm, RightArm, LeftLeg, RightLeg }

    [Serializable]
    public class IKSolver
    {
        public delegate void UpdateDelegate();

        public Vector3 IKPosition;
        public Transform target;
        public UpdateDelegate OnPostUpdate;

        public void Update()
        {
            if (target != null)
            {
                IKPosition = target.position;
            }
            if (OnPostUpdate != null)
            {
                OnPostUpdate();
            }
        }
    }

    [Serializable]
    public class IKSolverLookAt : IKSolver
    {
        [Serializable]
        public class LookAtBone
        {
            public Transform transform;
        }

        public LookAtBone head = new LookAtBone();
        public float eyesWeight;
        public float clampWeightHead = 0.5f;
    }

    [Serializable]
    public class IKSolverAim : IKSolver
    {
        public Transform transform;
    }

    [Serializable]
    public class IKEffector
    {
        public Vector3 position;
        public float positionWeight;
    }

    [Serializable]
    public class IKMappingLimb
    {
        public float maintainRotationWeight;
    }

    [Serializable]
    public class IKSolverFullBodyBiped : IKSolver
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKMappingLimb[] limbMappings = { new IKMappingLimb(), new IKMappingLimb(), new IKMappingLimb(), new IKMappingLimb() };

        public IKMappingLimb GetLimbMapping(FullBodyBipedChain chain)
        {
            return limbMappings[(int)chain];
        }
    }

    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        void LateUpdate()
        {
            solver.Update();
        }
    }

    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();

        void LateUpdate()
        {
            solver.Update();
        }
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();

        void LateUpdate()
        {
            solver.Update();
        }
    }
}

namespace RootMotion.Demos
{
    // Final IK's boxing demo component, only referenced by the game; plain.
    public class FBIKBoxing : UnityEngine.MonoBehaviour
    {
    }
}
