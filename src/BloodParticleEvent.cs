/*
 * Places and shows the ParticleSystem ps where this object's particles hit another object. The
 * collision-events buffer starts at 16 entries and grows to the size Unity reports as safe.
 */
using UnityEngine;

public class BloodParticleEvent : MonoBehaviour
{
    public ParticleSystem ps;//粒子
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

    void OnParticleCollision(GameObject other)
    {
        int count = 0;
         // particleSystem is the component on this object, separate from ps, which is the one
         // moved and shown.
         count=particleSystem.safeCollisionEventSize;
        // The buffer only grows, and is never shrunk.
        if (collisionEvents.Length < count)
        {
            collisionEvents = new ParticleSystem.CollisionEvent[count];
        }

        int safeLength = particleSystem.GetCollisionEvents(other, collisionEvents);
        // Every collision moves the same ps, so it ends at the last intersection, raised by 0.1 on
        // y.
        for (int i = 0; i < safeLength; i++)
        {
            Vector3 interSection = collisionEvents[i].intersection;
             ps.transform.position = new Vector3(interSection.x, interSection.y + 0.1f, interSection.z);
             ps.gameObject.SetActive(true);
        } 
    }
     
}
