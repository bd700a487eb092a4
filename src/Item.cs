/*
 * Detaches the object from its parent, moves it 4 units up over 0.8 seconds, then destroys it.
 */
using DG.Tweening;
using UnityEngine;

public class Item : MonoBehaviour
{
    public void DropDown()
    {
        transform.SetParent(null);

        transform.DOMoveY(transform.position.y + 4, 0.8f).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }
}
