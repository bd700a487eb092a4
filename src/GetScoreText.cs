/*
 * Pops a "+score" label that floats up and fades out, taking its object from a shared pool list
 * and putting it back when done.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/*
 * 当碰撞叠罗汉时，显示加的分数
 */
public class GetScoreText : MonoBehaviour
{
    private Text text;
    private float duration = 1f;
    private Vector2 original = Vector2.zero;

    /// <summary>
    /// The first call caches the Text and its resting position; later calls reset alpha to 1,
    /// because the previous fade left it at 0.
    /// </summary>
    public void SetText(int score, float startPosY, List<GameObject> list)
    {
        //从可用Text列表移除
        list.Remove(this.gameObject);

        if (text == null)
        {
            text = GetComponent<Text>();
            original = transform.localPosition;
        }
        else
        {
            //因为只修改了Text组件，所以只重新获取颜色
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        }

        text.text = "+" + score.ToString();

        //动画，上移且渐透
        transform.DOLocalMoveY(startPosY - Screen.height / 3, duration);
        text.DOFade(0, duration).OnComplete(() =>
        {
            transform.localPosition = original;
            list.Add(this.gameObject);
        });
    }

}
