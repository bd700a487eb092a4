/*
 * Animates two floating comment objects. Update moves each along its own up direction, and when
 * its random 3 to 5 second lifetime runs out, the object is reset to its cached start position
 * with a new speed, size and tilt. Enabling and disabling the component shows and hides both
 * comments. Awake hides a sibling bgParticle if one exists.
 */
using UnityEngine;

public class Bg : MonoBehaviour
{
    //自动出现循环的评论ui
    private Vector3 coment_0_pos;
    private Vector3 coment_1_pos;
    private Transform coment_0;
    private Transform coment_1;
    private float speed_0;
    private float speed_1;
    private float time_0;
    private float time_1;
    private float timer_0;
    private float timer_1;

    public void Awake()
    {
        if (transform.parent.Find("bgParticle") != null)
            transform.parent.Find("bgParticle").gameObject.SetActive(false);
        coment_0 = transform.Find("coment_0");
        coment_1 = transform.Find("coment_1");
        coment_0_pos = coment_0.localPosition;
        coment_1_pos = coment_1.localPosition;
    }

    private void OnEnable()
    {
        if (!coment_0.gameObject.activeSelf)
        {
            coment_0.gameObject.SetActive(true);
            coment_1.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (coment_0.gameObject.activeSelf)
        {
            coment_0.gameObject.SetActive(false);
            coment_1.gameObject.SetActive(false);
        }
    }

    private void InitComent_0()
    {
        // Integer Random.Range excludes its upper bound, so the speed is 5 to 9 here and 5 to 14
        // for the second comment.
        speed_0 = Random.Range(5, 10);
        timer_0 = 0;
        time_0 = Random.Range(3f, 5f);
        var scale = Random.Range(0.5f, 1f);
        coment_0.localScale = new Vector3(scale, scale);
        coment_0.localPosition = new Vector3(Random.Range(2f, 10f), Random.Range(1f, 10f), coment_0.localPosition.z);
        // Each run restarts from the position cached in Awake.
        coment_0.localPosition = coment_0_pos;
        // The tilt of 130 to 159 degrees sets the up direction that Update moves along.
        coment_0.localEulerAngles = new Vector3(0, 0, Random.Range(130, 160));
    }

    private void InitComent_1()
    {
        speed_1 = Random.Range(5, 15);
        timer_1 = 0;
        time_1 = Random.Range(3f, 5f);
        var scale = Random.Range(0.5f, 1f);
        coment_1.localScale = new Vector3(scale, scale);
        coment_1.localPosition = new Vector3(Random.Range(5f, 15f), Random.Range(1.6f, 14f), coment_1.localPosition.z);
        coment_1.localPosition = coment_1_pos;
        coment_1.localEulerAngles = new Vector3(0, 0, Random.Range(130, 160));
    }

    private void Update()
    {
        // Speed and time start at 0, so the first frame moves nothing and reinitializes both
        // bubbles.
        coment_0.Translate(coment_0.up * Time.deltaTime * speed_0, Space.World);
        coment_1.Translate(coment_1.up * Time.deltaTime * speed_1, Space.World);
        timer_0 += Time.deltaTime;
        timer_1 += Time.deltaTime;
        if (timer_0 > time_0)
        {
            InitComent_0();
        }
        if (timer_1 > time_1)
        {
            InitComent_1();
        }
    }
}
