/*
 * Pushes the inspector-set hackedAugments list into the AugmentSystem at start, and again each
 * time F5 is pressed, then logs how many were applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugSystem : MonoBehaviour
{
    public AugmentSystem augmentSystem;
    public List<AugmentEnum> hackedAugments;
    public void Start()
    {
        augmentSystem.SyncAugments(hackedAugments);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            augmentSystem.SyncAugments(hackedAugments);
            Debug.Log("Hacked in " + hackedAugments.Count + " augments");
        }
    }
}
