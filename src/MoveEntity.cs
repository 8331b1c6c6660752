/*
 * Walks an entity horizontally toward a target point in a coroutine, facing the target by rotating
 * 180 degrees about Y and always stepping along its local right axis. Starting a move stops any
 * move already running. The current floor's door opens when the entity is within 3 units; on
 * arrival, the next floor's door opens and the attached entity is told it has arrived.
 */
using UnityEngine;
using System.Collections;

public class MoveEntity : GameClass {

	public Animator animator;

    public float moveSpeed = 3;

    Vector2 destination;
    bool isTravellingLeft;
    bool nearDestination;

    public FloorEntity currentFloor;
    public FloorEntity nextFloor;

    public float baseSpawnTime;

    public GameEntity attachedEntity;

    public void AnimateMoving(bool state) {
        animator.SetBool("Moving", state);
    }

    public void MoveThisEntity(FloorEntity newCurrentFloor, FloorEntity newNextFloor, Vector2 newFloorPosition) {
        currentFloor = newCurrentFloor;
        nextFloor = newNextFloor;
        MoveThisEntity(newFloorPosition);
    }

    public void MoveThisEntity(Vector2 newPosition){
        SetDestination(newPosition);

        StopAllCoroutines();
        nearDestination = false;
        StartCoroutine(MoveCreatureIEnumerator());
    }

    public bool IsTravellingLeft(){ return isTravellingLeft; }

    void SetDestination(Vector2 newPosition) {

		// The same target leaves the facing unchanged, so ChangedDirection is not raised again.
		if(destination == newPosition) {
			return;
		}

		destination = newPosition;

		if(destination.x < transform.position.x) {
	        isTravellingLeft = true;
	        transform.eulerAngles = new Vector3(0,180,0);
		} else {
			isTravellingLeft = false;
			transform.eulerAngles = new Vector3(0,0,0);
		}

        attachedEntity.ChangedDirection(isTravellingLeft);
    }

    IEnumerator MoveCreatureIEnumerator() {
        // Play animation for moving

        AnimateMoving(true);

        while(!AtDestination(0)) {

            if(!nearDestination && AtDestination(3)) {
                nearDestination = true;

                if(currentFloor != null) {
                    currentFloor.OpenDoor();
                }
            }

            // Local right points left after the 180-degree flip, so one line serves both
            // directions; the step scales with frame time.
            transform.position = (Vector2)transform.position + (Vector2)(transform.TransformDirection(Vector2.right) * moveSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        AnimateMoving(false);

        nearDestination = false;

        if(nextFloor != null) {
            nextFloor.OpenDoor();

            attachedEntity.ArrivedAtFloor(nextFloor);
        }
    }

    public bool AtDestination(float offset) {
        // Passing the target counts as arriving, judged only on x; an offset of 3 reports arrival
        // 3 units early, which the loop uses to open the door.
        if(IsTravellingLeft() & transform.position.x < destination.x + offset) {
            return true;
        } else if(!IsTravellingLeft() & transform.position.x > destination.x - offset) {
            return true;
        }

        return false;
    }
}
