/*
 * Destroys this game object once its particle system stops being alive.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour
{
    void Update()
    {
        if (!particleSystem.IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
