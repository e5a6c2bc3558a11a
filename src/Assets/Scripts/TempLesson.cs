/*
 * Moves a UI element toward the goal transform at speed units per second once Move is called.
 * Disable hides it and puts it back at the local position captured on its first enable. A zero
 * vector means no start position has been captured yet.
 */
using UnityEngine;

public class TempLesson : MonoBehaviour
{
    public Transform goal;
    bool isMove;
    public float speed;
    Vector3 startPosition = Vector3.zero;

    public void Move()
    {
        isMove = true;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        if (startPosition != Vector3.zero) {
            this.GetComponent<RectTransform>().localPosition = startPosition;
        }
    }

    void OnEnable()
    {
        if (startPosition == Vector3.zero) {
            startPosition = this.GetComponent<RectTransform>().localPosition;
        } 

        isMove = false;
    }

    void Update()
    {
        if (isMove) {
            transform.position = Vector3.MoveTowards(transform.position, goal.position, speed * Time.deltaTime);
        }
    }
}
