/*
 * Applies UIRQModifer's render-queue syncing to this object's particle system renderer.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class UIParticle3D : UIRQModifer<ParticleSystemRenderer>
{
}
