/*
 * Represents one screen of the level. It records its position at Awake and listens to
 * CameraFollow.ScreenChange, treating itself as left or entered when the old or new camera
 * position lies within about 0.32 units of it. Leaving respawns its registered enemies and bullet
 * pickups and notifies its moving objects. Entering marks it visited, clears its minimap fog,
 * moves the player icon and hands its music tags to MusicManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelScreen : MonoBehaviour {

	public List<Damager> enemies;
	public List<Bullets> bullets;
	public List<Moving> movingObjects;

	public GameObject minimapCellFog; //Store the FOG under the MinimapCell - used for hide and show
	public bool visited;

	public MusicManager.MusicTag [] musicTags;

	protected Vector2 myPos;
	public Vector3 playerIconOffset = Vector3.zero;
	
	void Awake() {
		CameraFollow.ScreenChange += OnScreenChange;
		myPos = new Vector2(transform.position.x, transform.position.y);
		enemies = new List<Damager>();
		bullets = new List<Bullets>();
		movingObjects = new List<Moving>();
	}
	
	public void RegisterEnemy(Damager enemy) {
		if(!enemies.Contains(enemy)) {
			enemies.Add(enemy);
		}
	}
	
	public void RegisterBulletsCollectible(Bullets bulletsCollectible) {
		if(!bullets.Contains(bulletsCollectible)) {
			bullets.Add(bulletsCollectible);
		}
	}

	public void RegisterMovingObject(Moving movingObj) {
		if(!movingObjects.Contains(movingObj)) {
			movingObjects.Add(movingObj);
		}
	}
    
    protected void OnScreenChange(Vector2 oldPos, Vector2 newPos) {
		// Leave runs before enter, so a screen that is both the old and the new position resets
		// before it reactivates.
		if((myPos - oldPos).SqrMagnitude() < 0.1f) {
			OnLeaveScreen(oldPos);
		}
		if((myPos - newPos).SqrMagnitude() < 0.1f) {
			OnEnterScreen();
		}
	}
	
	void OnEnterScreen() {
		visited = true;
		if(minimapCellFog != null) {
			minimapCellFog.SetActive(false);
		}
		foreach(Moving moving in movingObjects) {
			moving.OnLevelScreenEnter();
		}

		if(minimapCellFog != null)
			GUIManager.Instance.playerIcon.rectTransform.position = minimapCellFog.GetComponent<Image>().rectTransform.position + playerIconOffset;

		//The music picks its next loops from this screen's tags
		MusicManager.Instance.currentTags = musicTags;
	}
	
	void OnLeaveScreen(Vector2 oldPos) {
		foreach(Damager enemy in enemies) {
			enemy.Respawn();
		}
		foreach(Bullets bullet in bullets) {
			bullet.Respawn();
		}

		foreach(Moving moving in movingObjects) {
			moving.OnLevelScreenExit();
		}
	}
	
	void OnDestroy() {
		// Unsubscribing from the static event keeps it from calling a destroyed screen.
		CameraFollow.ScreenChange -= OnScreenChange;
	}
}
