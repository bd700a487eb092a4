using UnityEngine;
using DG.Tweening;

/// <summary>
/// On the game scene's camera. Start sets the run going; after the ball's first bounce the camera
/// keeps its height above the ball, following it down but never up.
/// </summary>
public class CameraFollow : MonoBehaviour {
    //死亡和过关动画期间不跟随
    public bool focusing;
    public bool isFollow;
    private Transform ball;
    private float disCameraAndBall;

    void Start () {
        //选择主题并生成小球
        Controller._instance.ThemeSelect();
    }

    public void GetDisCameraAndBall(){
        ball = GameObject.FindGameObjectWithTag("Ball").transform;
        disCameraAndBall = transform.position.y - ball.position.y;
        isFollow = true;
    }

    void Update () {
        if (!isFollow || focusing || ball == null) {
            return;
        }
        float y = ball.position.y + disCameraAndBall;
        if (y < transform.position.y) {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }
    }

    /// <summary>
    /// Stops the death shake, so the position that Relive puts back is kept.
    /// </summary>
    public void Recover(){
        transform.DOKill();
    }
}
