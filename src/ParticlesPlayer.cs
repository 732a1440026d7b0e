/*
 * Wraps one particle system: it emits a burst of ten particles by default, or turns looping
 * playback on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ParticlesPlayer : MonoBehaviour
{
    public ParticleSystem particles;

    public void ShowParticles(int count = 10) {
        particles.Emit(count);
    }

    public void StartContinuousEmission() {
        particles.loop = true;
        particles.Play();
    }

    public void StopEmission() {
        particles.loop = false;
        particles.Stop();
    }
}
