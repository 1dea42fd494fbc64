using UnityEngine;

/// <summary>
/// Keeps a fixed set of obstacles and sends them down the road toward the horse at the road's
/// speed. An obstacle that reaches the horse while it is on the ground hits it.
/// </summary>
public class ObstaclePool : MonoBehaviour {
	private const float SPAWN_DISTANCE = 84.0f;
	private const float SIDE_LANE = 2.5f;
	private GameObject[] Obstacles;
	private BuildingPool buildingPool;
	private Transform gamePlayPoint;
	private IntNotification hitMessage;
	private bool playerIsGrounded = true;
	private int playerCar;
	
	public GameObject ObstaclePrefab;
	public int PoolSize = 6;
	/// <summary>
	/// Life points out of 100 that a hit takes: an obstacle in the horse's line hits from the back,
	/// one in a side lane from the side.
	/// </summary>
	public int BackHitDamage = 25;
	public int SideHitDamage = 10;
	
	void Start () {
		buildingPool = GetComponent<BuildingPool>();
		gamePlayPoint = GetComponent<LevelController>().GamePlayPoint;
		playerCar = SingletonPlayerPref.Instance.PlayerCar;
		hitMessage = new IntNotification(NotificationType.OnPlayerHitFromBack, BackHitDamage);
		
		Obstacles = new GameObject[PoolSize];
		Transform GameLogicTransform = GameObject.Find("GameLogic").transform;
		for(int i=0;i < PoolSize;i++) {
			Obstacles[i] = Instantiate(ObstaclePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			Obstacles[i].transform.parent = GameLogicTransform;
			Obstacles[i].SetActive(false);
		}
		
		//Notifications
		NotificationCenter.defaultCenter.addListener (OnSpawnObstacle, NotificationType.OnSpawnObstacle);
		NotificationCenter.defaultCenter.addListener (OnSpawnMultipleObstacles, NotificationType.OnSpawnMultipleObstacles);
		NotificationCenter.defaultCenter.addListener (OnPlayerJumps, NotificationType.OnPlayerJumps);
		NotificationCenter.defaultCenter.addListener (OnPlayerLands, NotificationType.OnPlayerLands);
	}
	
	void OnDestroy() {
		//Notifications
		NotificationCenter.defaultCenter.removeListener (OnSpawnObstacle, NotificationType.OnSpawnObstacle);
		NotificationCenter.defaultCenter.removeListener (OnSpawnMultipleObstacles, NotificationType.OnSpawnMultipleObstacles);
		NotificationCenter.defaultCenter.removeListener (OnPlayerJumps, NotificationType.OnPlayerJumps);
		NotificationCenter.defaultCenter.removeListener (OnPlayerLands, NotificationType.OnPlayerLands);
	}
	
	void Update() {
		Vector3 step = new Vector3(0f, 0f, buildingPool.BuildingsActualSpeed[playerCar] * Time.deltaTime);
		for (int i = 0; i < PoolSize; i++) {
			if (Obstacles[i].activeInHierarchy) {
				Obstacles[i].transform.Translate(step);
				if (Obstacles[i].transform.position.z <= gamePlayPoint.position.z) {
					Obstacles[i].SetActive(false);
					if (playerIsGrounded) {
						bool horseLine = Obstacles[i].transform.position.x == gamePlayPoint.position.x;
						hitMessage.type = horseLine ? NotificationType.OnPlayerHitFromBack : NotificationType.OnPlayerHitFromSide;
						hitMessage.varInt = horseLine ? BackHitDamage : SideHitDamage;
						NotificationCenter.defaultCenter.postNotification(hitMessage);
					}
				}
			}
		}
	}
	
	void OnSpawnObstacle(Notification note) {
		PlaceObstacle(0f);
	}
	
	void OnSpawnMultipleObstacles(Notification note) {
		PlaceObstacle(0f);
		PlaceObstacle(Random.value < 0.5f ? -SIDE_LANE : SIDE_LANE);
	}
	
	void PlaceObstacle(float lane) {
		// If no obstacle is inactive, the request is dropped.
		for (int i = 0; i < PoolSize; i++) {
			if (Obstacles[i].activeInHierarchy == false) {
				Obstacles[i].SetActive(true);
				Obstacles[i].transform.position = gamePlayPoint.position + new Vector3(lane, 0f, SPAWN_DISTANCE);
				return;
			}
		}
	}
	
	void OnPlayerJumps(Notification note) {
		playerIsGrounded = false;
	}
	
	void OnPlayerLands(Notification note) {
		playerIsGrounded = true;
	}
}
