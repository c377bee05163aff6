using UnityEngine;

/// <summary>
/// Keeps numParticles particles spread evenly on a ring of the given radius, each jittered by up to
/// plus or minus thickness.
/// </summary>
public class Particle_ring : MonoBehaviour
{
    public ParticleSystem particles;
    public int numParticles = 100;
    public float radius = 2f;
    public float thickness = 0.2f;
    public float speed = 1f;

    private ParticleSystem.Particle[] particlesArray; // Almacena las partículas en un arreglo

    void Start()
    {
        // The array is sized once here, so later changes to numParticles would index past it.
        particlesArray = new ParticleSystem.Particle[numParticles];

        // Emitir las partículas iniciales
        particles.Emit(numParticles);

        // Obtener la referencia al arreglo de partículas emitidas
        particles.GetParticles(particlesArray);

        // Configurar la posición inicial de las partículas antes de simular
        for (int i = 0; i < numParticles; i++)
        {
            // Even angles, e.g. 100 particles gives a step of 2π/100, about 0.063 radians.
            float t = i * Mathf.PI * 2f / numParticles;
            float x = Mathf.Cos(t) * (radius + Random.Range(-thickness, thickness));
            float y = Mathf.Sin(t) * (radius + Random.Range(-thickness, thickness));
            particlesArray[i].position = new Vector3(x, y, 0f);
        }

        // Aplicar las posiciones iniciales
        particles.SetParticles(particlesArray, particlesArray.Length);
    }

    void Update()
    {
        // Positions are set again every frame, so the ring stays put and the random jitter makes
        // it shimmer.
        for (int i = 0; i < numParticles; i++)
        {
            float t = i * Mathf.PI * 2f / numParticles;
            float x = Mathf.Cos(t) * (radius + Random.Range(-thickness, thickness));
            float y = Mathf.Sin(t) * (radius + Random.Range(-thickness, thickness));
            particlesArray[i].position = new Vector3(x, y, 0f);
            // (-y, x) is tangent to the circle, so the velocity points around the ring
            // counterclockwise.
            particlesArray[i].velocity = new Vector3(-y, x, 0f) * speed;
        }
        particles.SetParticles(particlesArray, particlesArray.Length);
    }
}
