using UnityEngine;

/// <summary>
/// The component of each weapon object; the one in play is named "_Player". It places the main
/// camera at the player, ducks it while hidden, and flips the sight from the sight button.
/// </summary>
public class Player : MonoBehaviour {
	
	public static bool 	bSight = false;
	public static bool 	bHide = false;
	public static bool 	bGameOver = false;
	public static int 	lifeValue = 100;
	
	public GUITexture 	sightTexture;
	public float 		normalFov = 60;
	public float 		hideHeight = 1.0f;
	
	void Update () {
		if(GameData.gameState != GameState.GAMEPLAY || bGameOver || bHide){
			return;
		}
		
		// In the sight the camera takes the slider's GameData.fov, out of it the normal one.
		if(GameData.hitGuiTexture(sightTexture)){
			bSight = !bSight;
			if(bSight){
				Camera.mainCamera.fov = GameData.fov;
			}else{
				Camera.mainCamera.fov = normalFov;
			}
			Messenger.Broadcast("buttonClick");
		}
	}
	
	public void initPlay(){
		outOfSight();
		Camera.mainCamera.transform.position = transform.position;
	}
	
	public void DoHide(){
		outOfSight();
		Camera.mainCamera.transform.position = transform.position - new Vector3(0, hideHeight, 0);
	}
	
	public void DoNoHide(){
		Camera.mainCamera.transform.position = transform.position;
	}
	
	private void outOfSight(){
		bSight = false;
		Camera.mainCamera.fov = normalFov;
	}
}
