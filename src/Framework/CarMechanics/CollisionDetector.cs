using System;
using UnityEngine;

namespace Framework.CarMechanics
{
    /// <summary>
    /// Sits on the car: reports a crash into a world object, and a stop inside the goal zone (a
    /// trigger) once the car's Rigidbody is at rest.
    /// </summary>
    public class CollisionDetector : MonoBehaviour
    {
        private const float restSpeed = 0.1f;

        public static CollisionDetector instance;

        public event Action carStoppedInZone;
        public event Action carCollidedWithWorldObject;

        private Rigidbody body;

        void Awake()
        {
            instance = this;
            body = GetComponent<Rigidbody>();
        }

        void OnCollisionEnter(Collision collision)
        {
            if (carCollidedWithWorldObject != null)
                carCollidedWithWorldObject();
        }

        void OnTriggerStay(Collider zone)
        {
            if (body.velocity.magnitude < restSpeed && carStoppedInZone != null)
                carStoppedInZone();
        }
    }
}
