/*
 * Pools building segments that scroll past the player and controls their shared speed. Start
 * instantiates PoolSize objects cycling through the prefabs, lays out the first ones on
 * alternating sides, then listens for gameplay messages. Each segment that leaves view posts
 * OnSpawnBuilding, and OnPlaceBuilding reuses the first inactive segment just beyond the last
 * placed one. Speed is a small state machine: notifications set SpeedState, and Update moves
 * BuildingsActualSpeed[playerCar] toward that state's target and copies it to every pooled
 * BuildingMovement.
 */
using UnityEngine;

public class BuildingPool : MonoBehaviour {
	private const float SMOOTH_CHANGE = 0.02f;
	private const float DEATH_SMOOTH_CHANGE = 0.10f;
	private const float DISPLACEMENT = 42.0f;
	private const float SPEED_INCREMENT = 1.0f;
	private BuildingMovement BuildingLogic;
	private GameObject[] Buildings;
	private Transform lastBuilding;
	/// <summary>
	/// States handled in Update; kNoState leaves the current speed unchanged.
	/// </summary>
	enum eDiferentSpeeds {kPlayerHitBack, kTouchedScreen, kReturnToNormal, kPlayerDestroyed, kNoState};
	eDiferentSpeeds SpeedState;
	private bool isRight;
	private float restartTime;
	/// <summary>
	/// Cruising speed that kReturnToNormal eases back to; OnSpeedUp lowers it together with the
	/// speed tables.
	/// </summary>
	private float backupFullSpeed;
	private int playerCar;
	
	public GameObject[] BuildingsPrefab = new GameObject[3]; 
	/// <summary>
	/// Speeds are negative because segments move toward -z. All four tables are indexed by the
	/// player's car, so each needs an entry for every car index; BuildingsActualSpeed[playerCar] is
	/// changed at runtime and holds the live speed.
	/// </summary>
	public float[] BuildingsActualSpeed = {-12.0f, -14.0f, -16.0f, -18.0f};
	public float[] BackHitSpeed = {-5.0f, -7.0f, -9.0f, -11.0f};
	public float[] SideHitSpeed = {-9.0f, -11.0f, -13.0f, -15.0f};
	public float[] TouchScreenSpeed = {-17.0f, -19.0f, -21.0f, -23.0f};
	
	public int PoolSize = 12;
	
	/// <summary>
	/// Start multiplies this by the prefab count, e.g. 42 × 3 = 126, before anything is placed.
	/// </summary>
	private float buildingPosition = DISPLACEMENT;
	private int buildingsQuantity = 8;
	/// <summary>
	/// Starts at 2 so the first ConfigureBuilding call recomputes the position; after that the z
	/// advances once per two placements.
	/// </summary>
	private int counterForNextPosition = 2;
	
	void Start () {
		buildingPosition *= BuildingsPrefab.Length;
		playerCar = SingletonPlayerPref.Instance.PlayerCar;
		backupFullSpeed = BuildingsActualSpeed[playerCar];
		lastBuilding = null;
		ChangeState(eDiferentSpeeds.kNoState);
		
		int contForBuildings = 0;
		
		Buildings = new GameObject[PoolSize];
		Transform GameLogicTransform = GameObject.Find("GameLogic").transform;
		// Prefabs are used round robin: with 3 prefabs and PoolSize 12 the indices go
		// 0,1,2,0,1,2,... Every copy starts inactive under GameLogic.
		for(int i=0;i < PoolSize;i++) {
			if(contForBuildings == BuildingsPrefab.Length) {
				contForBuildings = 0;
			}
			Buildings[i] = Instantiate(BuildingsPrefab[contForBuildings], Vector3.zero, Quaternion.identity) as GameObject;
			Buildings[i].transform.parent = GameLogicTransform;
			Buildings[i].SetActive(false);
			contForBuildings++;
		}
		
		FirstBuildings();
		
		//Notifications
		NotificationCenter.defaultCenter.addListener (OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.addListener (OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.addListener (OnPlaceBuilding, NotificationType.OnSpawnBuilding);
		NotificationCenter.defaultCenter.addListener (OnSpeedUp, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.addListener (OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.addListener (OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);
		NotificationCenter.defaultCenter.addListener (OnPlayerHitFromSide, NotificationType.OnPlayerHitFromSide);
	}
	
	void OnDestroy() {
		//Notifications
		NotificationCenter.defaultCenter.removeListener (OnPlayerDestroyed, NotificationType.OnPlayerDestroyed);
		NotificationCenter.defaultCenter.removeListener (OnPressedPlayAgain, NotificationType.OnPressedPlayAgain);
		NotificationCenter.defaultCenter.removeListener (OnPlaceBuilding, NotificationType.OnSpawnBuilding);
		NotificationCenter.defaultCenter.removeListener (OnSpeedUp, NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.removeListener (OnTouchedScreen, NotificationType.OnTouchedScreenAccel);
		NotificationCenter.defaultCenter.removeListener (OnPlayerHitFromBack, NotificationType.OnPlayerHitFromBack);	
		NotificationCenter.defaultCenter.removeListener (OnPlayerHitFromSide, NotificationType.OnPlayerHitFromSide);	
	}
	
	/// <summary>
	/// Death decays speed toward 0 with restartTime rising 0.1 per second; a back hit eases toward
	/// BackHitSpeed for one second and then returns to normal; return-to-normal eases toward
	/// backupFullSpeed until restartTime reaches 1 (about 50 s at 0.02 per second). Each lerp
	/// starts from the current value, so the approach is not linear in time.
	/// </summary>
	void Update() {
		if (SpeedState == eDiferentSpeeds.kPlayerDestroyed) {
			restartTime += Time.deltaTime*DEATH_SMOOTH_CHANGE;
			if (restartTime < 1.0f) {
				BuildingsActualSpeed[playerCar] = Mathf.Lerp(BuildingsActualSpeed[playerCar], 0.0f, restartTime);
			}
		} else if (SpeedState == eDiferentSpeeds.kTouchedScreen) {
			BuildingsActualSpeed[playerCar] = TouchScreenSpeed[playerCar];
		} else if (SpeedState == eDiferentSpeeds.kPlayerHitBack) {
			restartTime += Time.deltaTime;
			if (restartTime < 1.0f) {
				BuildingsActualSpeed[playerCar] = Mathf.Lerp(BuildingsActualSpeed[playerCar], BackHitSpeed[playerCar], restartTime);
			} else {
				ChangeState(eDiferentSpeeds.kReturnToNormal);
				restartTime = 0.0f;
			}
		} else if (SpeedState == eDiferentSpeeds.kReturnToNormal) {
			restartTime += Time.deltaTime*SMOOTH_CHANGE;
			if (restartTime < 1.0f) {
				BuildingsActualSpeed[playerCar] = Mathf.Lerp(BuildingsActualSpeed[playerCar], backupFullSpeed, restartTime);
			} else {
				restartTime = 0.0f;
				ChangeState(eDiferentSpeeds.kNoState);
			}
		}
		
		// Every pooled segment gets the live speed, active or not, so a reactivated one starts at
		// the current speed.
		for (int i = 0; i < PoolSize; i++) {
			BuildingLogic = Buildings[i].GetComponent<BuildingMovement>();
			BuildingLogic.TerrainSpeed = BuildingsActualSpeed[playerCar];
		}	
	}
	
	/// <summary>
	/// Places the first buildingsQuantity (8) segments, so PoolSize must be at least 8. isRight
	/// flips each time, giving left, right, left, ...; z advances only after a right one, so each
	/// pair shares a z: 0, 0, 42, 42, 84, ...
	/// </summary>
	void FirstBuildings() {
		float correctPos = 0;
		for (int i = 0; i < buildingsQuantity; i++) {
			Buildings[i].SetActive(true);
			Buildings[i].transform.position = new Vector3(0,0,correctPos);
			if(isRight) {
				foreach(Transform obj in Buildings[i].transform) {
					// Negating x moves the child to the opposite side; ConfigureBuilding treats
					// negative x as left.
					obj.position = new Vector3((obj.position.x * -1), obj.position.y, obj.position.z);
					if(obj.tag != "Sidewalk") {
						obj.eulerAngles = new Vector3(0,-90,0);	
					} else {
						obj.eulerAngles = new Vector3(0,-180,0);
					}
				}
				correctPos += DISPLACEMENT;
				BuildingLogic = Buildings[i].GetComponent<BuildingMovement>();
				BuildingLogic.IsRight = true;
			}
			isRight = !isRight;
			lastBuilding = Buildings[i].transform;
		}
	}
	
	/// <summary>
	/// The side sent by the segment that left view is reused, so a right building is replaced by a
	/// right one. If every segment is active, the request is dropped.
	/// </summary>
	void OnPlaceBuilding(Notification note) {
		BoolNotification receivedMessage = note as BoolNotification;
		isRight = receivedMessage.varBool;		

		int indexToPlace = -1;
		for (int i=0; i < Buildings.Length; i++) {
			if (Buildings[i].activeInHierarchy == false) {
				indexToPlace = i;
				break;
			}
		}
		
		if (indexToPlace >= 0) {
			ConfigureBuilding(indexToPlace, isRight);
		}
	}
	
	/// <summary>
	/// Every second placement sets buildingPosition one DISPLACEMENT beyond the last placed
	/// building, and the other reuses that z, forming a left/right pair; e.g. with the last
	/// building at z 84 the next two go to 126.
	/// </summary>
	void ConfigureBuilding(int buildingIndex, bool placeOnRight) {
		if (counterForNextPosition == 2) {
			counterForNextPosition = 0;
			buildingPosition = lastBuilding.position.z + DISPLACEMENT;
		}
		counterForNextPosition++;
		
		Buildings[buildingIndex].SetActive(true);
		Buildings[buildingIndex].transform.position = new Vector3(0f,0,buildingPosition);
		
		// Abs here and the x > 0 check below make placement repeatable: a child already on the
		// requested side is not flipped again.
		if(placeOnRight) {
			foreach(Transform obj in Buildings[buildingIndex].transform) {
				obj.position = new Vector3(Mathf.Abs(obj.position.x), obj.position.y, obj.position.z);
				if(obj.tag != "Sidewalk") {
					obj.eulerAngles = new Vector3(0,-90,0);
				} else {
					obj.eulerAngles = new Vector3(0,-180,0);
				}
			}
		} else {
			foreach(Transform obj in Buildings[buildingIndex].transform) {
				if(obj.position.x > 0.0f) {
					obj.position = new Vector3((obj.position.x*-1), obj.position.y, obj.position.z);
				}
				
				if(obj.tag != "Sidewalk") {
					obj.eulerAngles = new Vector3(0,90,0);
				} else {
					obj.eulerAngles = Vector3.zero;
				}
			}
		}
		
		BuildingLogic = Buildings[buildingIndex].GetComponent<BuildingMovement>();
		BuildingLogic.IsRight = placeOnRight;
		lastBuilding = Buildings[buildingIndex].transform;
	}
	
	/// <summary>
	/// Speeds are negative, so subtracting makes every table one unit faster for the current car,
	/// e.g. -12 becomes -13.
	/// </summary>
	void OnSpeedUp(Notification note) {
		BuildingsActualSpeed[playerCar] -= SPEED_INCREMENT;
		BackHitSpeed[playerCar] -= SPEED_INCREMENT;
		SideHitSpeed[playerCar] -= SPEED_INCREMENT;
		TouchScreenSpeed[playerCar] -= SPEED_INCREMENT;
		backupFullSpeed -= SPEED_INCREMENT;
	}
	
	/// <summary>
	/// True switches to the touch speed; false starts easing back to cruising speed.
	/// </summary>
	void OnTouchedScreen(Notification note) {
		BoolNotification changeMessage = note as BoolNotification;
		if (changeMessage.varBool) {
			ChangeState(eDiferentSpeeds.kTouchedScreen);
		} else {
			ChangeState(eDiferentSpeeds.kReturnToNormal);
		}
	}
	
	void OnPlayerHitFromBack(Notification note) {
		restartTime = 0.0f;
		ChangeState(eDiferentSpeeds.kPlayerHitBack);
	}
	
	/// <summary>
	/// A side hit drops to the slower speed at once and then eases back; it is ignored while the
	/// screen is held.
	/// </summary>
	void OnPlayerHitFromSide(Notification note) {
		if (SpeedState != eDiferentSpeeds.kTouchedScreen) {
			restartTime = 0.0f;
			BuildingsActualSpeed[playerCar] = SideHitSpeed[playerCar];
			ChangeState(eDiferentSpeeds.kReturnToNormal);
		}
	}
	
	void OnPlayerDestroyed(Notification note) {
		restartTime = 0.0f;
		ChangeState(eDiferentSpeeds.kPlayerDestroyed);
	}
	
	/// <summary>
	/// Eases speed back toward backupFullSpeed from whatever the death decay left.
	/// </summary>
	void OnPressedPlayAgain(Notification note) {
		restartTime = 0.0f;
		ChangeState(eDiferentSpeeds.kReturnToNormal);
	}
	
	void ChangeState(eDiferentSpeeds _state) {
		SpeedState = _state;
	}
}
