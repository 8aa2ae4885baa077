/*
 * Starts the assigned particle system when a Player-tagged collider enters, unless it is already
 * playing.
 */
using UnityEngine;

public class EnvParticleTrigger : MonoBehaviour
{
    public ParticleSystem envParticleSystem;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && !envParticleSystem.isPlaying)
        {
            envParticleSystem.Play();
        }
    }
}
