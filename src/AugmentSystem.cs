/*
 * Builds the player's active augments as a list of IAugment objects from the inventory's mutation
 * enums at Start, and forwards Unity's per-frame, physics-step and collision callbacks to each of
 * them. Update, FixedUpdate and OnCollisionStay are skipped for every augment while the
 * WaterSystem reports no water, so augments freeze without water; OnCollisionExit always passes
 * through. Punch damage factors from all augments are multiplied into one multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AugmentSystem : MonoBehaviour {
    private List<IAugment> augments;
    public AirDashConfig airDashConfig;
    public GraspingVinesConfig graspingVinesConfig;
    public GroundStompConfig groundStompConfig;
    public WallRunConfig wallRunConfig;
    public GrappleConfig grappleConfig;
    public MomentumConfig momentumConfig;
    public FalconPunchConfig falconPunchConfig;
    private WaterSystem waterSystem;

    private void Start() {
        waterSystem = GetComponent<WaterSystem>();
        var inventory = GetComponent<InventorySystem>();
        SyncAugments(inventory.GetMutations());
    }

    private void Update() {
        if (!waterSystem.HasWater()) return;
        augments.ForEach(augment => augment.OnUpdate());
    }

    private void FixedUpdate() {
        if (!waterSystem.HasWater()) return;
        augments.ForEach(augment => augment.OnFixedUpdate());
    }

    /// <summary>
    /// Replaces the whole list with fresh instances, so any per-augment state such as locks or
    /// ropes is dropped, and a repeated enum value yields two independent instances.
    /// </summary>
    public void SyncAugments(IEnumerable<AugmentEnum> newAugments) => 
        augments = newAugments.Select(GetAugmentFromEnum).ToList();

    private IAugment GetAugmentFromEnum(AugmentEnum augmentEnum) {
        GameObject player = gameObject;
        // An enum value without a case throws ArgumentOutOfRangeException, and the ToList call in
        // SyncAugments then fails the whole sync.
        return augmentEnum switch {
            AugmentEnum.AirDash => new AirDashAugment(player, airDashConfig),
            AugmentEnum.GraspingVines => new GraspingVinesAugment(player, graspingVinesConfig),
            AugmentEnum.GroundStomp => new GroundStompAugment(player, groundStompConfig),
            AugmentEnum.WallRun => new WallRunAugment(player, wallRunConfig),
            AugmentEnum.Grapple => new GrappleAugment(player, grappleConfig),
            AugmentEnum.Momentum => new MomentumAugment(player, momentumConfig),
            AugmentEnum.FalconPunch => new FalconPunchAugment(player, falconPunchConfig),
            _ => throw new ArgumentOutOfRangeException(nameof(augmentEnum), augmentEnum, null)
        };
    }

    private void OnCollisionStay(Collision other) {
        if (!waterSystem.HasWater()) return;
        augments.ForEach(augment => augment.OnCollision(other));
    }

    private void OnCollisionExit(Collision other) {
        augments.ForEach(augment => augment.OnCollisionLeave(other));
    }

    /// <summary>
    /// Starts at 1 and multiplies in each augment's factor, so an empty list gives 1, and factors 1
    /// and 1.5 give 1.5.
    /// </summary>
    public float OnEnemyHitDamageMultiplier(EnemyController enemyHit) =>
        augments.Select(augment => augment.OnPunchHit(enemyHit))
            .Aggregate(1f, (total, newMultiplier) => total * newMultiplier);
}
