using UnityEngine;

/// <summary>
/// The camera rig (kept across loads). Every activate call leaves exactly one of the rig's cameras
/// enabled. Only inspector fields are used, so it works before the rig's own Awake has run.
/// </summary>
public class camController : MonoBehaviour {
	
	public Camera mainMenuCamera;
	public Camera[] storeCameras;		//index 1-5 used
	public Camera[] drivingCameras;		//one per camMode; [0] carries CAM_SmoothFollow
	public Camera multiplayerCamera;
	public CAM_Multiplayer multiplayerCam;
	
	public void activateMainMenuCamera(){
		activate(mainMenuCamera);
	}
	
	public void activeStoreCam(int index){
		activate(storeCameras[index]);
	}
	
	public void activateDrivingCamera(){
		activate(drivingCameras[GameManager.Instance.camMode]);
	}
	
	public void activeMultiplayerCam(){
		activate(multiplayerCamera);
	}
	
	public void nextDrivingCamera(){
		GameManager m = GameManager.Instance;
		m.camMode = (m.camMode + 1) % drivingCameras.Length;
		activateDrivingCamera();
		
		// The light tree moves to the mount that suits the new camera.
		if(m.lightTree) m.lightTree.SendMessage("setPosition", m.camMode);
	}
	
	private void activate(Camera cam){
		setEnabled(mainMenuCamera, false);
		setEnabled(multiplayerCamera, false);
		foreach(Camera c in storeCameras) setEnabled(c, false);
		foreach(Camera c in drivingCameras) setEnabled(c, false);
		
		setEnabled(cam, true);
	}
	
	private void setEnabled(Camera cam, bool state){
		if(cam) cam.enabled = state;
	}
}
