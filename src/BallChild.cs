/*
 * Detaches from its parent at Start, then each frame follows the parent's position at the starting
 * offset, ignoring its rotation and scale.
 */
using UnityEngine;

public class BallChild : MonoBehaviour
{
    //父级引用
    private Transform ball;
    //位置偏移
    private Vector3 offset;

    private void Start()
    {
        //脱离父级
        ball = transform.parent;
        transform.SetParent(null);
        offset = transform.position - ball.position;
    }

    private void Update()
    {
        transform.position = ball.position + offset;
    }
}
