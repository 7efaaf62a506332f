/// <summary>
/// Shared enumerations for the game: input actions with the names serializers use for them, state
/// sets named for Torchcoat and Automabot, key colours, augments, seeds and mutation body slots.
/// </summary>
public enum ActionKey
{
    /// <summary>
    /// Serializers that honour EnumMember write this member as "Forwards", so stored data must use
    /// that spelling, not the member name.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = "Forwards")] Forward,
    [System.Runtime.Serialization.EnumMember(Value = "Left")] Left,
    [System.Runtime.Serialization.EnumMember(Value = "Right")] Right,
    [System.Runtime.Serialization.EnumMember(Value = "Backward")] Backward,
    [System.Runtime.Serialization.EnumMember(Value = "Jump")] Jump,
    [System.Runtime.Serialization.EnumMember(Value = "Leg Augment")] LegAugment,
    [System.Runtime.Serialization.EnumMember(Value = "Melee")] Melee,
    [System.Runtime.Serialization.EnumMember(Value = "Augment")] Augment,
    [System.Runtime.Serialization.EnumMember(Value = "Menu")] Menu,
    [System.Runtime.Serialization.EnumMember(Value = "Inventory")] Inventory,
    [System.Runtime.Serialization.EnumMember(Value = "Interact")] Interact,
    [System.Runtime.Serialization.EnumMember(Value = "Hints")] Hints,
    [System.Runtime.Serialization.EnumMember(Value = "Kick")] Kick,
}

public enum TorchcoatStates
{
    ROAM,
    APPROACH,
    ATTACK,
    REST,
    DYING
}

public enum AutomabotStates
{
    IDLE,
    CHARGE,
    DASH,
    DEATH
}

public enum KeyEnum
{
    Red,
    Blue,
}

public enum AugmentEnum
{
    AirDash,
    GraspingVines,
    GroundStomp,
    WallRun,
    Grapple,
    Momentum,
    FalconPunch
}

public enum SeedEnum
{
    Vines,
    Wood,
    Mushroom,
    Flower,
    Chestnut
}

public enum MutationSlotEnum
{
    Head,
    Torso,
    /// <summary>
    /// FormerlySerializedAs lets Unity map data saved under the old name "Arm" onto RightArm; on
    /// the next line, "Leg" maps onto LeftArm.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("Arm")] RightArm,
    [UnityEngine.Serialization.FormerlySerializedAs("Leg")] LeftArm,
}
