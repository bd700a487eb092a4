// Stand-in for TweenRotation, a UI plug-in's tween component: turns its object while enabled.
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
    public float speed = 90;

    void Update()
    {
        transform.localEulerAngles += new Vector3(0, speed * Time.deltaTime, 0);
    }
}
