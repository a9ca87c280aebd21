/*
 * Plain data holder for one decal's position, rotation, size and color.
 */
using UnityEngine;

public class ParticleDecalData
{
    public Vector3 position;
    public Vector3 rotation;
    public float size;
    public Color color;
}
