/*
 * Drives a door's Open animator flag and gives a point beside the door: one unit left or right of
 * it and two below, shifted by doorOffset.
 */
using System.Collections;
using UnityEngine;

public class DoorEntity : GameClass
{
    public Animator animator;
    public bool isLeft;
    public Vector2 doorOffset;

    public void RequestDoorOpen()
    {
        animator.SetBool("Open", true);
        // Restarting the timer keeps the door open until one second after the latest request.
        StopAllCoroutines();
        StartCoroutine(ShutDoor());
    }

    IEnumerator ShutDoor()
    {
        yield return new WaitForSeconds(1f);
        animator.SetBool("Open", false);
    }

    public Vector2 GetDoorPosition()
    {
        if (isLeft)
        {
            return (Vector2)(transform.position + new Vector3(-1, -2f, 0)) + doorOffset;
        }
        else
        {
            return (Vector2)(transform.position + new Vector3(1, -2f, 0)) + doorOffset;
        }
    }
}
