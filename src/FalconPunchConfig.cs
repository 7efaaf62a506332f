/*
 * Damage factor applied to punches landed while airborne.
 */
using System;

[Serializable]
public record FalconPunchConfig {
    public float multiplier;
}
