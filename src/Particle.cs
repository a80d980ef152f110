using UnityEngine;
        
public class Particle : MonoBehaviour
{
    private ParticleSystem particleSystem;

    // Use this for initialization
    void Start()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!particleSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
