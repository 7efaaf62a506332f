/*
 * Vector length helpers: Minimum lengthens vectors that are too short, Trimmed caps vectors that
 * are too long, and Flattened removes the part along an axis.
 */
using UnityEngine;

public static class VectorExtension
{
    public static Vector3 Minimum(this Vector3 vector, float minimumLength)
    {
        if (vector.magnitude < minimumLength)
        {
            // A zero vector normalizes to zero in Unity, so it stays zero rather than reaching
            // minimumLength.
            return vector.normalized * minimumLength;
        }
        return vector;
    }

    public static Vector3 Trimmed(this Vector3 vector, float maxMagnitude)
    {
        if (vector.magnitude < maxMagnitude)
        {
            return new Vector3(vector.x, vector.y, vector.z);
        }
        // (3, 4, 0) trimmed to 1 gives (0.6, 0.8, 0), while shorter vectors come back as an equal
        // copy.
        return vector.normalized * maxMagnitude;
    }

    public static Vector3 Flattened(this Vector3 vector, Vector3 axisToFlatten)
    {
        float dot = Vector3.Dot(vector, axisToFlatten);
        // The result is exact only for a unit-length axis. For example, (3, 2, 4) flattened along
        // up gives (3, 0, 4).
        return vector - dot * axisToFlatten;
    }
}
