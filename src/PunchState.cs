/*
 * Punch phases, charging or released; internal to this assembly.
 */
using UnityEngine;

enum PunchState
{
    Charging,
    Released
}
