/*
 * Plays the star splash and star confetti particle bursts, both found by name in the scene, each
 * with its own sound cue. Before each play, the system's particle cap is set to the star count
 * clamped between MIN_VAL and MAX_VAL.
 */
using UnityEngine;

namespace Jalrara
{
    public class ParticleManager : MonoBehaviour
    {

        CommonClasses common;
        JalraraClasses jalrara;


        /// <summary>
        /// Never assigned, so the floor is 0.
        /// </summary>
        public readonly int MIN_VAL;
        public readonly int MAX_VAL = 5000;

        ParticleSystem _starConfetti;
        ParticleSystem _starSplash;

        void Start()
        {

            common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            jalrara = GameObject.Find("JalraraClasses").transform.GetComponent<JalraraClasses>();

            _starConfetti = GameObject.Find("StarConfetti").transform.GetComponent<ParticleSystem>();
            _starSplash = GameObject.Find("StarSplash").transform.GetComponent<ParticleSystem>();
        }

        public void splashStars(int star_count)
        {
            common.sound.gift("splash");

            ParticleSystem.MainModule main = _starSplash.main;
            main.maxParticles = _adjustParticleCount(star_count);

            _starSplash.Play();
        }

        public void confettiStars(int star_count)
        {

            common.sound.gift("confetti");

            ParticleSystem.MainModule main = _starConfetti.main;
            main.maxParticles = _adjustParticleCount(star_count);

            _starConfetti.Play();
        }


        /// <summary>
        /// For example, 7000 becomes 5000, -3 becomes 0 and 120 stays 120.
        /// </summary>
        int _adjustParticleCount(int val)
        {
            val = Mathf.Min(val, MAX_VAL);
            val = Mathf.Max(val, MIN_VAL);

            return val;
        }

    }
}
