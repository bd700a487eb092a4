/*
 * Drives the bouncing ball. Each unpaused frame, Update steps a per-frame speed by a constant
 * acceleration, clamps it against the current rebound and limit values, and moves the ball
 * vertically. Trigger contacts choose between bouncing on a platform, dying, finishing the level,
 * collecting pickups, or smashing through on a combo. Leaving a Pass trigger below its piece
 * raises the combo count that those choices read. Rebound and PassCurItem share the limit,
 * speedMaxLimit and keepPass state and undo each other's settings. Death stores positions that
 * Relive later restores, and round flags and scores are kept on the Controller singleton.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ball : MonoBehaviour
{
    //当前速度
    private float speed;
    //当前加速度
    private float accel;
    //基础速度
    private float speedMax;
    //速度限制值
    private float speedMaxLimit;
    //速度提升值
    private float limitAdd;
    //速度提升后需要增加的限制值
    private float limitOffset;
    //小球与爆炸点的距离
    private float disCur;
    //小球碰撞到达站后返回的位置点
    private Vector3 reboundPos = Vector3.zero;
    //是否限制反弹速度
    private bool limit = true;
    //碰撞到达站后离最大移动距离
    private float disMax = 1.4f;
    //变大状态持续的时间
    private const float scale_time = 6f;
    //变大状态剩余时间计数
    private float scale_timer = 0f;
    //变大后的大小
    private float scale_value = 0.2f;
    //震动表现的时间
    private const float shakeTime = 1.5f;
    //当前获得得分
    public int curScore = 0;
    //本次穿过获得的得分
    private int curGetScore;
    //连击数
    private int keepPass = 0;
    //当前关卡穿过的砖块点
    private int curPassItem = 0;
    //碰撞特效
    private GameObject[] effect = new GameObject[2];
    //碰撞特效开关
    private bool effectSwitch = false;
    //碰撞死亡时的相机位置
    private Vector3 camera_DeathPos;
    //碰撞死亡时，碰撞到的道具
    private Transform curDeathItem;
    //碰撞死亡时的小球位置
    private Vector3 ball_deathPos;
    //小球获得得分的显示提示文本对象
    private GameObject getScoreText;
    //当前显示中的得分提示文本
    private List<GameObject> list_getScoreText = new List<GameObject>();
    //跟随相机对象
    private CameraFollow cf;
    //UI对象
    private UI ui;
    //音效控制对象
    private MusicManager musicManager;
    //小球身上的网格渲染器对象
    private MeshRenderer mesh;
    //小球身上的尾随渲染器对象
    private TrailRenderer trail;
    //小球的材质球对象
    private Material _material;
    //小球身上的火尾特效粒子
    private ParticleSystem fireTrail;
    //小球身上的溅血特效粒子
    private ParticleSystem blood;
    //表情对象
    private Transform face;
    private SpriteRenderer faceSprite;
    /// <summary>
    /// Offset of the detached face from the ball, captured once in Awake and re-added every frame
    /// so the face follows the ball's position.
    /// </summary>
    private Vector3 faceOffset;
    private Vector3 faceOriginalScale;
    //小球Animator组件的引用
    private Animator anim;
    //小球初始缩放
    private Vector3 originalScale;
    //UI画布
    private Canvas canvas;
    //复合面板
    private GameObject complexPlane;
    //碰撞出来的路上的特效
    private GameObject effectPrefab;
    //保护小球的圈圈开关
    private bool shield = false;
    //保护小球的圈圈道具
    private GameObject _shield;
    //开关变大功能
    private bool scale = false;
    //小球死亡时的爆炸动画
    private GameObject deathAnim;
    //生成出来的小球死亡时的爆炸动画
    private GameObject InsDeathAnim;

    //为增大小球之后的体验优化凑效果的变量(不必纠结)
    private bool shakeScale = false;
    /// <summary>
    /// Gates OnTriggerEnter. Rebound clears it for 0.1 seconds, Death clears it until Relive, and
    /// PassCurLevel clears it too, so no trigger is handled during those windows.
    /// </summary>
    private bool canHit = true;
    //是否需要播放一个广告
    public bool isNeedPlayVideo;

    /// <summary>
    /// Scene references are looked up only outside the menu scene, so in the menu cf, canvas, ui
    /// and complexPlane stay null.
    /// </summary>
    private void Awake()
    {
        //进入游戏场景时
        if (SceneManager.GetActiveScene().name != "menu")
        {
            //赋值组件
            cf = Camera.main.GetComponent<CameraFollow>();
            canvas = FindObjectOfType<Canvas>();
            ui = canvas.gameObject.GetComponent<UI>();
            complexPlane = canvas.transform.Find("complexPlane").gameObject;
        }
        //赋值资源
        getScoreText = Resources.Load("Prefab/getScoreText", typeof(GameObject)) as GameObject;
        fireTrail = transform.Find("fireTrail").GetComponent<ParticleSystem>();
        blood = transform.Find("blood").GetComponent<ParticleSystem>();
        deathAnim = Resources.Load("Prefab/deathAnim", typeof(GameObject)) as GameObject;
        //获取初始Scale
        originalScale = transform.localScale;

        //获取初始Face的Scale
        face = transform.Find("face");
        // Once unparented, the face no longer inherits the ball's scale tweens. Scale and Death
        // size and fade it separately, and Update places it.
        face.SetParent(null);
        faceOffset = face.position - transform.position;
        faceOriginalScale = face.localScale;
        faceSprite = face.GetComponent<SpriteRenderer>();

        //获取选择的特效强制读取添加
        Controller._instance.effectName = Controller._instance.EffectSelect();
        Controller._instance.faceName = Controller._instance.FaceSelect();
        ReadEffect(Controller._instance.effectName);
        ReadFace(Controller._instance.faceName);
    }
    /// <summary>
    /// Resets motion and score each time the ball is enabled. accel starts at -0.3, so speed drops
    /// 0.3 per frame. limitOffset becomes 13 - 9.5 = 3.5, the amount Rebound later takes off the
    /// raised limit to return it to 9.5.
    /// </summary>
    void OnEnable()
    {
        //初始化
        speed = 0;
        speedMax = 0;
        accel = -0.3f;

        speedMaxLimit = 9.5f;
        limitAdd = 13f;
        limitOffset = limitAdd - speedMaxLimit;

        keepPass = 0;
        curPassItem = 0;
        curScore = 0;

        // The enlarge countdown starts full at 6 seconds. Scale counts it down and its shake
        // callback refills it.
        scale_timer = scale_time;
    }

    /// <summary>
    /// Clears the Controller's round flags first, so Update and the trigger handlers begin with the
    /// game running and not paused.
    /// </summary>
    private void Start()
    {
        Controller._instance.GameOver = false;
        Controller._instance.pause = false;
        Controller._instance.isRelive = false;
        Controller._instance.curInsItemCount = 0;
        //重置当前关卡已穿过的交界处数量
        Controller._instance.passItemCount = 0;

        //组件声明赋值
        musicManager = Controller._instance.GetComponent<MusicManager>();
        // Background music is switched back on here because Death turns the bgm audio off when the
        // music setting is 1.
        if (PlayerPrefs.GetInt("music") == 1)
            musicManager.bgmAudio.enabled = true;
        trail = GetComponent<TrailRenderer>();
        _material = GetComponent<MeshRenderer>().material;
        mesh = GetComponent<MeshRenderer>();
        var mainblood = blood.main;
        // The blood particles take the ball material's color at full alpha, so the splash played
        // on each Rebound matches the ball.
        mainblood.startColor = new Color(_material.color.r, _material.color.g, _material.color.b, 1f);
        // The fire trail starts hidden. OnTriggerExit shows it from the third consecutive pass,
        // and the smash branch of OnTriggerEnter hides it again.
        fireTrail.gameObject.SetActive(false);
        _shield = transform.Find("shield").gameObject;
        anim = GetComponent<Animator>();

        //调整小球的出生高度
        Controller._instance.curHeight = -0.6f;
        //在游戏场景时
        if (SceneManager.GetActiveScene().name == "game")
        {
            //如果在关卡模式
            if (Controller._instance.mode == Controller.Mode.Level)
            {
                Controller._instance.GetCurLevelItemCount();
                // The level is reported with the same "level-" prefix used by the FailLevel and
                // FinishLevel events.
                Umeng.GA.StartLevel("level-" + Controller._instance.curLevel);
            }
            //如果在无尽模式
            else if (Controller._instance.mode == Controller.Mode.Survival)
            {
                Controller._instance.SurvivalMode_InsItem();
                Umeng.GA.StartLevel("Limitless");
            }
            //可以出现一个给好评的弹窗
            if (Application.platform == RuntimePlatform.IPhonePlayer && PlayerPrefs.GetInt("rate") == 0)
            {
                // Month and day take two digits each, so no two dates share a key, and the "rate"
                // prefix keeps it apart from the sign-in key. It marks the day the prompt was shown.
                var dateString = "rate" + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString("00") + System.DateTime.Now.Day.ToString("00");
                // The prompt is considered only if it has not already been shown today.
                if (PlayerPrefs.GetInt(dateString) == 0)
                {
                    // Shown either on a level that is a multiple of 6 and not prompted before, or
                    // once gameTime exceeds 900. For example, level 12 qualifies the first time,
                    // but not again after rate_12 is set.
                    if ((PlayerPrefs.GetInt("rate_" + Controller._instance.curLevel) == 0 && (Controller._instance.curLevel % 6 == 0)) || (Controller._instance.gameTime > 900))
                    {
                        canvas.transform.Find("rateFace").gameObject.SetActive(true);
                        PlayerPrefs.SetInt("rate_" + Controller._instance.curLevel, 1);
                        PlayerPrefs.SetInt(dateString, 1);
                    }
                }
            }
            // Matches the shield object to the shield flag, which is false on a freshly loaded
            // ball.
            if (shield)
            {
                _shield.SetActive(true);
            }
            else
            {
                _shield.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads the named effect prefab and fills both slots, the second cloned from the first.
    /// effectPrefab is kept so OnTriggerEnter can rebuild a slot that has become null.
    /// </summary>
    public void ReadEffect(string effectName)
    {
        effect[0] = null;
        effect[1] = null;
        effectPrefab = Resources.Load("Prefab/Effect/" + effectName, typeof(GameObject)) as GameObject;
        GameObject ins1 = Instantiate(effectPrefab);
        GameObject ins2 = Instantiate(ins1);
        effect[0] = ins1;
        effect[1] = ins2;
    }

    /// <summary>
    /// Swaps only the sprite, so it can be called again to change faces on the existing face
    /// object.
    /// </summary>
    public void ReadFace(string faceName)
    {
        faceSprite.sprite = Resources.Load("Texture/FaceSprite/" + faceName, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Both branches of the speed step lower speed by |accel|, which is 0.3, every frame whatever
    /// sign Rebound has given accel. With accel at 0 after PassCurLevel, speed stays put.
    /// </summary>
    private void Update()
    {
        // The face is placed before the GameOver and pause check, so it keeps following the ball
        // while the Death and PassCurLevel tweens move it with Update's motion stopped.
        face.position = transform.position + faceOffset;
        //死亡后没有以下操作
        if (Controller._instance.GameOver || Controller._instance.pause) return;
        #region 小球刚体自由下落的速度模拟
        //速度叠加
        speed = accel > 0f ? speed - accel : speed + accel;
        //如果有限制速度
        if (limit)
        {
            //如果反弹速度有值
            if (speedMax != 0)
            {
                //最大速度限制
                if (Mathf.Abs(speedMax) > speedMaxLimit)
                {
                    // Keeps speedMax's sign while capping its size: a speedMax of -11 with a limit
                    // of 9.5 becomes -11/11*9.5 = -9.5. With speedMax at 7.1 after the first
                    // rebound, the clamp holds speed within ±7.1. Rising speed is zeroed once the
                    // ball is 1.4 or more from reboundPos, so it hangs until the per-frame step
                    // turns speed negative.
                    speedMax = Mathf.Abs(speedMax) / speedMax * speedMaxLimit;
                }
                //速度范围限制
                speed = Mathf.Clamp(speed, -speedMax, speedMax);

                //计算当前小球与爆炸点的距离
                disCur = Vector3.Distance(transform.position, reboundPos);
                //如果小球在往上运动且已经达到可以反弹的高度了时
                if (speed > 0f && disCur >= disMax)
                {
                    //速度停止即在空中悬停
                    speed = 0;
                }
            }
            //如果反弹速度无数值
            else
            {
                // Before the first rebound speedMax is 0, so the spawn fall is held only by
                // speedMaxLimit: at 0.3 per frame it reaches -9.5 after about 32 frames.
                speed = Mathf.Clamp(speed, -speedMaxLimit, speedMaxLimit);
            }
        }
        //如果无速度限制
        else
        {
            // With limit off during a pass streak, speedMaxLimit is 13 from PassCurItem, so the
            // ball can fall faster than the 9.5 of normal play.
            speed = Mathf.Clamp(speed, -speedMaxLimit, speedMaxLimit);
        }
        #endregion
        // speed is in units per second here; multiplying by deltaTime gives this frame's vertical
        // step in world space.
        transform.Translate(Vector3.up * speed * Time.deltaTime, Space.World);
        // Placed again after the move, so the face matches the ball's new position in the same
        // frame.
        face.position = transform.position + faceOffset;
        //开关变大
        if (scale)
        {
            // Called every frame while scale is set, which is what runs the enlarge countdown.
            Scale();
        }
    }

    /// <summary>
    /// Picking up another Scale item while enlarged only sets the flag again and does not refill
    /// the timer. With scale_timer at 6, the shake starts once it falls under 1.5, about 4.5
    /// seconds in. Its OnComplete restores the original ball and face scales and refills the timer,
    /// and shakeScale stops the shake from starting again on later frames.
    /// </summary>
    void Scale()
    {
        // The size is applied whenever the ball is not at it (the end shake moves it each frame).
        // The face is set from its original scale, so applying it again does not compound it.
        if (transform.localScale.x != scale_value)
        {
            // The face factor is scale_value / originalScale.x * faceOriginalScale.x. For a ball
            // scale of 0.1 and a face scale of 1, that is 0.2 / 0.1 * 1 = 2, so the face doubles
            // as the ball doubles.
            transform.localScale = new Vector3(scale_value, scale_value, scale_value);
            //表情跟着小球一起变大
            face.localScale = faceOriginalScale * (scale_value / originalScale.x * faceOriginalScale.x);
        }

        scale_timer -= Time.deltaTime;
        //为了更好的体验优化，在变大即将结束时会出现一个震动的效果
        if (scale_timer < shakeTime && !shakeScale)
        {
            anim.SetBool("Rebound", false);
            transform.DOShakeScale(shakeTime, 0.1f, 20).OnComplete(() =>
            {
                anim.SetBool("Rebound", true);
                face.localScale = faceOriginalScale;
                scale_timer = scale_time;
                transform.localScale = originalScale;
                scale = false;
                shakeScale = false;
            });
            shakeScale = true;
        }
    }

    /// <summary>
    /// Stores the ball and camera positions that Relive returns to. It then lets the camera shake
    /// while the ball rises one unit over 1.5 seconds before the game-over UI coroutine starts.
    /// GameOver is set so Update stops moving the ball meanwhile.
    /// </summary>
    private void Death()
    {
        ball_deathPos = transform.position;
        camera_DeathPos = cf.transform.position;

        cf.focusing = true;
        cf.transform.DOShakePosition(shakeTime, 0.4f, 10);
        transform.DOMoveY(transform.position.y + 1, shakeTime).OnComplete(() =>
        {
            StartCoroutine(ui.GameOver(1f));
            cf.focusing = false;
            if (isNeedPlayVideo)
                PlayVideo();
        });
        //播放震动效果
        if (PlayerPrefs.GetInt("shake") == 1)
            Handheld.Vibrate();
        //播放小球颜色变灰动画
        mesh.sharedMaterial.DOFloat(0, "_ClipGray", 2.5f);
        //播放表情淡出动画
        faceSprite.DOColor(new Color(1, 1, 1, 0), shakeTime);
        //如果有死亡动画效果的开关开启
        if (PlayerPrefs.GetInt("deathAnim") == 1)
        {
            //爆炸预制体实例化对象
            InsDeathAnim = Instantiate(deathAnim);
            // Only the explosion's height follows the ball, half a unit above it; x and z keep the
            // prefab's own values.
            InsDeathAnim.transform.position = new Vector3(InsDeathAnim.transform.position.x, transform.position.y + 0.5f, InsDeathAnim.transform.position.z);
            if (PlayerPrefs.GetInt("sound") == 1)
            {
                musicManager._audio.pitch = 1;
                musicManager._audio.PlayOneShot(musicManager.clipsDict["death"]);
            }
        }
        if (PlayerPrefs.GetInt("music") == 1)
        {
            musicManager.bgmAudio.enabled = false;
        }
        Controller._instance.GameOver = true;
        Controller._instance.deathCount++;
        speed = 0;
        canHit = false;
        anim.SetBool("Rebound", false);
        transform.localScale = originalScale;
        // Crystals collected during the run are saved when the ball dies.
        PlayerPrefs.SetInt("crystal", Controller._instance.crystal);
        Controller._instance.NoteTheme_Face_Effect();

        // Only survival mode keeps a best score, and only a new best shows the congratulation.
        if (Controller._instance.mode == Controller.Mode.Survival)
        {
            Controller._instance.isChangeTheme = true;
            if (curScore > PlayerPrefs.GetInt("bestScore_survival"))
            {
                PlayerPrefs.SetInt("bestScore_survival", curScore);
                ShowCongratulation();
            }
            Umeng.GA.FailLevel("Limitless");
        }
        else
        {
            Controller._instance.isChangeTheme = false;
            Umeng.GA.FailLevel("level-" + Controller._instance.curLevel);
        }
    }

    /// <summary>
    /// Depends on Death having stored curDeathItem and the death positions, so it must only run
    /// after a death. The hit item gets materialArray[1] and the Normal tag, so touching it again
    /// is a plain bounce. GameOver stays true while the gray fades back over 1.5 seconds, so Update
    /// moves nothing until the completion restarts motion.
    /// </summary>
    public void Relive()
    {
        //修改碰撞到的道具
        curDeathItem.GetComponent<MeshRenderer>().material = Controller._instance.materialArray[1] as Material;
        curDeathItem.tag = "Normal";
        //地图回退
        cf.Recover();
        //让小球也跟着地图一样回退
        transform.position = ball_deathPos + new Vector3(0, 1.5f, 0);
        cf.transform.position = camera_DeathPos;
        Controller._instance.isRelive = true;
        //复合平面的显示开关
        complexPlane.SetActive(false);
        // canHit was cleared by Death and is restored here so triggers are handled again.
        ChangeCanHitState();
        //删除死亡爆炸预制体
        if (InsDeathAnim != null)
            Destroy(InsDeathAnim);
        cf.isFollow = true;
        //小球播放颜色渐变效果
        faceSprite.DOColor(new Color(1, 1, 1, 1), shakeTime);
        mesh.sharedMaterial.DOFloat(1, "_ClipGray", shakeTime).OnComplete(() =>
        {
            //向上弹跳
            speed = speedMax;
            shield = true;
            _shield.SetActive(true);
            Controller._instance.GameOver = false;
        });
    }

    private void ChangeCanHitState()
    {
        canHit = true;
    }

    /// <summary>
    /// Pickups are handled first and then fall through to the combo check, where their tags match
    /// none of the branches. With keepPass at 3 or more, a Death or Normal platform is smashed
    /// instead of bounced on. Otherwise Death kills unless shielded, Finish ends the level and
    /// Normal bounces.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!canHit)
            return;

        if (other.CompareTag("Crystal"))
        {
            other.GetComponent<BoxCollider>().enabled = false;
            other.GetComponent<TweenRotation>().enabled = false;
            other.transform.SetParent(null);
            // The crystal flies toward the world point for (-width, -height) in screen space,
            // beyond the bottom-left corner, over one second and is destroyed on arrival. It
            // shrinks to zero in half that time.
            other.transform.DOMove(Camera.main.ScreenToWorldPoint(new Vector3(-Screen.width, -Screen.height, other.transform.position.z)), 1f).OnComplete(() =>
            {
                Destroy(other.gameObject);
            });
            other.transform.DOScale(Vector3.zero, 0.5f);
            Controller._instance.crystal++;
            ui.UpdateShowCrystal();
        }
        else if (other.CompareTag("Shield"))
        {
            _shield.SetActive(true);
            shield = true;
            Destroy(other.gameObject);
        }
        else if (other.CompareTag("Scale"))
        {
            scale = true;
        }
        if (keepPass > 2)
        {
            if (other.CompareTag("Death") || other.CompareTag("Normal"))
            {
                // Every sibling under the hit piece's parent takes the ball's material, so the
                // whole piece shows the ball's color.
                for (int i = 0; i < other.transform.parent.childCount; i++)
                {
                    other.transform.parent.GetChild(i).GetComponent<MeshRenderer>().material = _material;
                }
                // PassCurItem runs before Rebound so the score still reads the current keepPass.
                // Rebound then resets it to 0, and the fire trail is swapped back for the normal
                // mesh and trail.
                PassCurItem(other.transform.parent.parent);
                Rebound();
                fireTrail.gameObject.SetActive(false);
                fireTrail.Stop(false);
                trail.enabled = true;
                mesh.enabled = true;
            }
            else if (other.CompareTag("Finish"))
            {
                PassCurLevel();
            }
        }
        else
        {
            //如果碰撞到的是爆炸道具
            if (other.CompareTag("Death"))
            {
                //开关开启时碰撞到爆炸道具不会死亡，而是反弹继续，会变成无限连击这样
                if (shield)
                {
                    for (int i = 0; i < other.transform.parent.childCount; i++)
                    {
                        other.transform.parent.GetChild(i).GetComponent<MeshRenderer>().material = _material;
                    }
                    // Scored with keepPass before Rebound clears it; the shield is used up by this
                    // one hit.
                    PassCurItem(other.transform.parent.parent);
                    Rebound();
                    shield = false;
                    _shield.SetActive(false);
                }
                else
                {
                    curDeathItem = other.transform;
                    Death();
                }
            }
            //如果碰撞到的是终点站
            else if (other.CompareTag("Finish"))
            {
                PassCurLevel();
            }
            //如果碰撞到的是普通站
            else if (other.CompareTag("Normal"))
            {
                Rebound();
                // effectSwitch alternates the slot, so consecutive bounces use effect[0] and
                // effect[1] in turn. A slot that has become null is rebuilt from effectPrefab.
                int index = 0;
                if (effectSwitch)
                {
                    index = 1;
                }
                effectSwitch = !effectSwitch;

                if (effect[index] == null)
                {
                    effect[index] = Instantiate(effectPrefab);
                }
                //碰撞特效
                effect[index].transform.SetParent(other.transform);
                effect[index].GetComponentInChildren<ParticleSystem>().Play(true);
                effect[index].transform.position = new Vector3(transform.position.x, other.transform.position.y + 0.02f, transform.position.z);
                // Placed under the ball, 0.02 above the platform's origin, with a random yaw of 0
                // to 359 degrees.
                effect[index].transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360));
            }
        }
    }

    /// <summary>
    /// Leaving a Pass trigger whose first child still has children raises the fall limit to 13. The
    /// pass counts only if the ball is more than 0.3 below that first grandchild, meaning it went
    /// through downward. Each counted pass raises keepPass and scores through PassCurItem.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Pass"))
        {
            if (other.transform.GetChild(0).childCount > 0)
            {
                speedMaxLimit = limitAdd;
                if (transform.position.y < (other.transform.GetChild(0).GetChild(0).position.y - 0.3f))
                {
                    ui.HideBestScore();
                    keepPass++;
                    PassCurItem(other.transform);
                    if (PlayerPrefs.GetInt("sound") == 1)
                    {
                        if (keepPass > 1)
                        {
                            // Pitch climbs with the streak: keepPass 2 gives 1.2 and 3 gives 1.3,
                            // while the first pass plays at 1.
                            musicManager._audio.pitch = keepPass * 0.1f + 1f;
                        }
                        else
                        {
                            musicManager._audio.pitch = 1f;
                        }
                        musicManager._audio.PlayOneShot(musicManager.clipsDict["break"]);
                    }
                }
                // From the third consecutive pass the ball is drawn as fire: mesh and trail are
                // hidden and the fire trail plays.
                if (keepPass > 2)
                {
                    fireTrail.gameObject.SetActive(true);
                    trail.enabled = false;
                    mesh.enabled = false;
                    fireTrail.Play();
                }
            }
        }
    }
    //碰撞反弹的时候触发的操作
    void Rebound()
    {
        //恢复反弹速度限制
        if (!limit)
        {
            // Undoes PassCurItem's raise: 13 - 3.5 brings speedMaxLimit back to 9.5.
            limit = true;
            speedMaxLimit -= limitOffset;
        }
        //反弹速度赋值
        if (speedMax == 0)
        {
            // The rebound speed is set on the first bounce only. The camera distance call runs
            // just once then, and is skipped in the menu where cf is null.
            speedMax = 7.1f;
            if (cf != null)
                cf.GetDisCameraAndBall();
        }
        //记录反弹点位置
        reboundPos = transform.position;

        speed = speedMax;
        accel *= -1;
        blood.Play();
        anim.SetBool("Rebound", true);
        keepPass = 0;
        // canHit is cleared for 0.1 seconds through Invoke, so the same contact cannot trigger a
        // second bounce at once.
        canHit = false;
        Invoke("ChangeCanHitState", 0.1f);
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            musicManager._audio.pitch = 1;
            musicManager._audio.PlayOneShot(musicManager.clipsDict["rebound"]);
        }
    }

    /// <summary>
    /// The level number is incremented before FinishLevel is reported, so the analytics event
    /// takes the number before it: the level that was finished.
    /// </summary>
    private void PassCurLevel()
    {
        // GameOver stops Update, and accel 0 keeps the speed step from changing speed. The ball
        // then rises one unit over 1.5 seconds.
        Controller._instance.GameOver = true;
        speed = 0;
        accel = 0;
        cf.focusing = true;
        transform.DOMoveY(transform.position.y + 1, shakeTime).OnComplete(() =>
        {
            cf.focusing = false;
            if (isNeedPlayVideo)
                PlayVideo();
        });
        ui.PassCurLevelShow();
        Controller._instance.curLevel++;
        PlayerPrefs.SetInt("curLevel", Controller._instance.curLevel);
        Controller._instance.isChangeTheme = true;
        //恢复小球初始大小
        transform.localScale = originalScale;
        canHit = false;
        ShowCongratulation();
        float delay_time = 2f;
        // The scene reload and the clearing of the Controller's children share the same 2-second
        // delay.
        StartCoroutine(LoadNextLevel(delay_time));
        StartCoroutine(Controller._instance.DestroyAllChild(Controller._instance.transform, delay_time));
        Umeng.GA.FinishLevel("level-" + (Controller._instance.curLevel - 1));
    }

    /// <summary>
    /// curLevel was already advanced and saved, so the reloaded scene reads the next level.
    /// </summary>
    IEnumerator LoadNextLevel(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadSceneAsync("game");
    }
    //成功穿过当前关卡的交界处的具体操作
    void PassCurItem(Transform tsf)
    {
        //如果有反弹速度限制
        if (limit)
        {
            //取消限制并提高速度上限
            limit = false;
            // With limit off and speedMaxLimit at 13, the ball falls faster through a streak until
            // the next Rebound restores 9.5.
            speedMaxLimit = limitAdd;
        }
        //特效脱离砖块
        if (effect[0] != null)
            effect[0].transform.SetParent(null);
        if (effect[1] != null)
            effect[1].transform.SetParent(null);
        curPassItem++;
        //更新当前进入度UI(无尽模式是小球的等级提升UI)
        ui.UpdateProgressBar(curPassItem, Controller._instance.curLevelNeedItem);
        // The passed item's collider is turned off before DropDown so it raises no further
        // triggers.
        tsf.GetComponent<BoxCollider>().enabled = false;
        tsf.GetComponent<Item>().DropDown();
        if (Controller._instance.mode == Controller.Mode.Survival)
        {
            // passItemCount is checked before it is incremented. SurvivalMode_InsCurItem is
            // therefore called on the 1st, 16th, 21st and 31st passes, and then whenever the count
            // is a multiple of 35 (35, 70, ...).
            if (Controller._instance.passItemCount == 0)
            {
                Controller._instance.SurvivalMode_InsCurItem(15);
            }
            else if (Controller._instance.passItemCount == 15)
            {
                Controller._instance.SurvivalMode_InsCurItem(20);
            }
            else if (Controller._instance.passItemCount == 20)
            {
                Controller._instance.SurvivalMode_InsCurItem(30);
            }
            else if (Controller._instance.passItemCount == 30)
            {
                Controller._instance.SurvivalMode_InsCurItem(35);
            }
            else if (Controller._instance.passItemCount % 35 == 0)
            {
                Controller._instance.SurvivalMode_InsCurItem(35);
            }
            Controller._instance.passItemCount++;
            // Survival adds keepPass per pass. Level mode multiplies it by the level, so level 4
            // with keepPass 3 adds 12.
            curGetScore = keepPass;
            curScore += curGetScore;
            ui.UpdateCurScore(curScore);
        }
        else if (Controller._instance.mode == Controller.Mode.Level)
        {
            curGetScore = Controller._instance.curLevel * keepPass;
            curScore += curGetScore;
            ui.UpdateCurScore(curScore);
        }
        //进行连击后飘分的提示
        if (list_getScoreText.Count < 1)
        {
            GameObject ins = Instantiate(getScoreText, canvas.transform);
            ins.GetComponent<GetScoreText>().SetText(curGetScore, Camera.main.WorldToScreenPoint(transform.position).y, list_getScoreText);
        }
        else
        {
            list_getScoreText[0].GetComponent<GetScoreText>().SetText(curGetScore, Camera.main.WorldToScreenPoint(transform.position).y, list_getScoreText);
        }
    }
    //此函数在小球的反弹动画的动画事件中调用
    public void AnimFinish()
    {
        anim.SetBool("Rebound", false);
    }

    private void ShowCongratulation()
    {
        GameObject congratulationIns = Instantiate(Resources.Load("Prefab/congratulation", typeof(GameObject)) as GameObject);
        // Only the height follows the ball, two units above it.
        congratulationIns.transform.position = new Vector3(congratulationIns.transform.position.x, transform.position.y + 2f, congratulationIns.transform.position.z);
    }

    //播放激励视频广告
    private void PlayVideo()
    {
        // The ad is shown only when one is ready; otherwise nothing happens.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
    }
}
