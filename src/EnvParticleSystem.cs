/*
 * Swaps ambient particles by surface: entering a Water-tagged trigger starts the water particles
 * and stops the grass ones, and leaving it does the reverse.
 */
using UnityEngine;

public class EnvParticleSystem : MonoBehaviour
{
    public ParticleSystem waterParticleSystem;
    public ParticleSystem grassParticleSystem;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            waterParticleSystem.Play();
            grassParticleSystem.Stop();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Water")
        {
            waterParticleSystem.Stop();
            grassParticleSystem.Play();
        }
    }
}
