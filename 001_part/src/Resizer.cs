/*
 * Sizes the room representation in Awake from the StaticDatas wall values divided by 1000 and
 * shows or hides the second wall according to TwoWallsUsed. For one wall, the target is shifted
 * along z by half the width. In Start, the indestructible object is then moved to the target's
 * position.
 */
using UnityEngine;

public class Resizer : MonoBehaviour
{
    public GameObject _target;

    private void Awake()
    {
        float newWidth = StaticDatas.wall1[1] / 1000.0f + 0.01f;
        // Height is the larger of the two walls' index 0; for example, 2750 and 2750 give 2.75.
        float newHeight = StaticDatas.wall1[0] > StaticDatas.wall2[0] ? StaticDatas.wall1[0] / 1000.0f : StaticDatas.wall2[0] / 1000.0f;
        float newDepth = StaticDatas.wall2[1] / 1000.0f + 0.01f;

        if (!StaticDatas.TwoWallsUsed)
        {
            transform.localScale = new Vector3(newWidth, newHeight, 1.0f);
            StaticDatas.FindGameObjectInChildWithTag(gameObject, "2walls").SetActive(false);
            // With one wall, the target is moved back by half the wall width; for example, 2750
            // gives 2.76, so z = -1.38.
            _target.transform.position = new Vector3(0, 0, 0 - (newWidth / 2.0f));
        }
        else
        {
            transform.localScale = new Vector3(newWidth, newHeight, newDepth);
            _target.transform.position = new Vector3(0, 0, 0);
            StaticDatas.FindGameObjectInChildWithTag(gameObject, "2walls").SetActive(true);
        }

    }

    void Start()
    {
        // Indestructible bars GameObject will follow the reprensentation
        StaticDatas.indestructible.transform.position = _target.transform.position;
    }
}
