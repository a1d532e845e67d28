// Stand-in for Unity's Standard Assets (vehicles and cameras). src/ only turns these on and off; CarAIControl
// drives its car straight to Target at a fixed speed, facing it, and stops a few units short.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour { }

    public class CarUserControl : MonoBehaviour { }

    public class CarAIControl : MonoBehaviour
    {
        const float speed = 6, arriveDistance = 3;
        Transform target;

        public bool IsDriving { get; private set; }

        public Transform Target
        {
            get => target;
            set
            {
                target = value;
                IsDriving = value != null;
            }
        }

        void FixedUpdate()
        {
            var car = GetComponent<CarController>();
            if (!IsDriving || target == null || car == null || !car.enabled)
                return;
            Vector3 d = target.position - transform.position;
            if (d.magnitude < arriveDistance)
            {
                IsDriving = false;
                return;
            }
            transform.position += d.normalized * speed * Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0, d.z));
        }
    }
}

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour { }

    public class LookatTarget : MonoBehaviour { }

    public class ProtectCameraFromWallClip : MonoBehaviour { }
}
