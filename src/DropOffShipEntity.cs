/*
 * Flies a ship horizontally between its spawn point and its drop-off point. Setting the
 * destination turns the ship to face it, and a coroutine then steps it along its local left until
 * it passes that x, where it snaps to the destination.
 */
using UnityEngine;
using System.Collections;

public class DropOffShipEntity : CombatEntity
{
	public Vector2 shipSpawn;
	public Vector2 shipDestination;
	public float moveSpeed = 3;
	Vector2 destination;
	bool isTravellingLeft;
	bool headedToDropOff;

	public bool HeadedToDropOff ()
	{
		return headedToDropOff;
	}

	public void SetHeadingToDropOff (bool state)
	{
		headedToDropOff = state;

		if (HeadedToDropOff ()) {
			MoveShip (shipDestination);
		} else {
			MoveShip (shipSpawn);
		}
	}

	public void MoveShip (Vector2 newPosition)
	{
		SetDestination (newPosition);
		// Stopping running coroutines first means only one move is active at a time.
		StopAllCoroutines ();
		StartCoroutine (MoveShipIEnumerator ());
	}

	bool IsTravellingLeft ()
	{
		return isTravellingLeft;
	}

	void SetDestination (Vector2 newPosition)
	{
		destination = newPosition;
		if (destination.x < transform.position.x) {
			isTravellingLeft = true;
			transform.eulerAngles = new Vector3 (0, 0, 0);
		} else {
			isTravellingLeft = false;
			// A Y rotation of 180 turns local left into world right, so one movement line in the
			// coroutine serves both directions.
			transform.eulerAngles = new Vector3 (0, 180, 0);

		}
	}

	IEnumerator MoveShipIEnumerator ()
	{
		while (!AtDestination()) {
			transform.position = (Vector2)transform.position + (Vector2)(transform.TransformDirection (Vector2.left) * moveSpeed * Time.deltaTime);
			yield return new WaitForEndOfFrame ();
		}
		transform.position = destination;
	}

	/// <summary>
	/// Only passing the destination's x counts as arriving; the coroutine then snaps the ship to
	/// it.
	/// </summary>
	bool AtDestination ()
	{
		if (IsTravellingLeft () && transform.position.x < destination.x) {
			return true;
		} else if (!IsTravellingLeft () && transform.position.x > destination.x) {
			return true;
		}
		return false;
	}
}
