/*
 * Puts a vehicle into the state a driver leaves it in, at scene start. The EVP controller, audio
 * and standard input are disabled, the rigidbody is made kinematic, and CarAttack.AttackSwitch
 * gets the same arguments SwitchControllers(true) passes. All five components are used without a
 * check.
 */
using UnityEngine;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    public class VehicleDisabler : MonoBehaviour
    {
        void Start()
        {
            var VehicleController = GetComponent<global::EVP.VehicleController>();
            VehicleController.enabled = false;
            var VehicleAudio = GetComponent<global::EVP.VehicleAudio>();
            VehicleAudio.enabled = false;
            var Rigidbody = GetComponent<Rigidbody>();
            Rigidbody.isKinematic = true;
            var VehicleStandardInput = GetComponent<global::EVP.VehicleStandardInput>();
            VehicleStandardInput.enabled = false;

            var CarAttack = GetComponent<CarAttack>();
            CarAttack.AttackSwitch(false, true);
        }
    }
}
