// Stand-in for the asset-store particle attractor script (not shipped here): holds the target the particles fly to; the particle motion itself is drawing.
using UnityEngine;

/// <summary>
/// Draws the particles of the ParticleSystem on this object toward target, e.g. experience orbs
/// flying to the player.
/// </summary>
public class particleAttractorLinear : MonoBehaviour
{
    public Transform target;
}
