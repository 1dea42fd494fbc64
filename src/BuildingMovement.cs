/*
 * Scrolls a building segment toward the camera along z at TerrainSpeed, which BuildingPool
 * overwrites every frame; once the segment reaches z -42 it posts OnSpawnBuilding carrying its
 * side and deactivates itself, handing it back to the pool.
 */
using UnityEngine;

public class BuildingMovement : MonoBehaviour {
	private const float DISTANCE_OUT_CAMERA = -42;
	private Vector3 velocity;
	private bool isRight;
	private BoolNotification boolMessage;
	
	public float TerrainSpeed = -15;
	
	void Start () {
		velocity = new Vector3(0.0f,0.0f, TerrainSpeed);
		boolMessage = new BoolNotification(NotificationType.OnSpawnBuilding, false);
	}
	
	void LateUpdate () {
		velocity.z = TerrainSpeed;
		transform.Translate (velocity * Time.deltaTime);
		if (transform.position.z <= DISTANCE_OUT_CAMERA) {
			sendNotificationToPool();
		}
	}
	
	void sendNotificationToPool() {
		boolMessage.varBool = isRight;
		NotificationCenter.defaultCenter.postNotification (boolMessage);
		this.gameObject.SetActive(false);
	}
	
	public bool IsRight {
		get {
			return isRight;
		}
		set {
			isRight = value;
		}
	}
}
