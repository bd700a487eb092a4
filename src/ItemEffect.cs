/*
 * Each time a Ball-tagged collider leaves this trigger, the object moves 16 units down.
 */
using UnityEngine;

public class ItemEffect : MonoBehaviour
{
    private Vector3 itemEffectGap = new Vector3(0, 16, 0);

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            transform.position -= itemEffectGap;
        }
    }

}
