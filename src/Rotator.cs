/*
 * Spins its object about Z at 6 × speed degrees per second, independent of frame rate: speed 10
 * gives 60° per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private bool isUI;
    [SerializeField]
    private float speed;

    private void Update()
    {
        if (!isUI)
        {
            GetComponent<Transform>().eulerAngles += new Vector3(0, 0, 0.1f * speed * 60 * Time.deltaTime);

        }
        else
        {
            GetComponent<RectTransform>().eulerAngles += new Vector3(0, 0, 0.1f * speed * 60 * Time.deltaTime);
        }
    }
}
