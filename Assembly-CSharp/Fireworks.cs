/*
 * On each release of the mouse button, spawns the firework prefab along the camera ray through the
 * cursor, at a random distance between closestDistance and furthestDistance. In the editor, it
 * also shortens the physics step to 0.01 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Fireworks : MonoBehaviour {

	public Transform firework;
	public float closestDistance = 8f;
	public float furthestDistance = 12f;

	void Start () {
		if (Application.isEditor) {
			Time.fixedDeltaTime = 0.01f; // smoothness of editor debug
		}
	}

	IEnumerator ShootFirework(Vector2 touchPosition){
		Ray ray = Camera.main.ScreenPointToRay(touchPosition);
		Instantiate(firework, ray.GetPoint(UnityEngine.Random.Range(closestDistance, furthestDistance)), Quaternion.identity);
		yield return true;

	}

	void Update () {
		if (Input.GetMouseButtonUp(0)) {
			Vector3 touchPosition = Input.mousePosition;
			StartCoroutine(ShootFirework(touchPosition));
		}
	}
}
