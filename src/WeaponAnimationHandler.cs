/*
 * Relays punch and kick start calls to the scene's WeaponController, which is looked up once in
 * Start. PunchIsFinished does nothing.
 */
using UnityEngine;

public class WeaponAnimationHandler : MonoBehaviour
{
    private WeaponController weaponsController;

    void Start()
    {
        weaponsController = GameObject.FindObjectOfType<WeaponController>();
    }

    public void PunchIsStarting()
    {
        weaponsController.PunchIsLanding();
    }
    public void PunchIsFinished()
    {
        // Do nothing
    }

    public void KickIsStarting()
    {
        weaponsController.KickIsLanding();
    }
}
