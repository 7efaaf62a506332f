/*
 * Forwards punch animation start and end events to the scene's WeaponController.
 */
using UnityEngine;

public class PunchAnimationHandler : MonoBehaviour
{
    private WeaponController weaponsController;


    private void Start()
    {
        // Looked up once at Start, so a controller added later is never found.
        weaponsController = FindObjectOfType<WeaponController>();
    }


    public void PunchIsStarting()
    {
        weaponsController.PunchIsLanding();
    }

    public void PunchIsFinished()
    {
        weaponsController.PunchIsFinished();

    }
}
