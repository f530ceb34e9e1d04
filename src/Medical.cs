/*
 * Medkit pickup: when hit, it restores full health, plays a sound, refreshes the HUD and
 * disappears.
 */
using UnityEngine;

public class Medical : MonoBehaviour {
	public void ApplyDamage (){
		Messenger<string>.Broadcast("showKillEnemyMsg", "+Blood");
		Player.lifeValue = 100;
		Messenger.Broadcast("DrinkMedkitSound");
		Messenger.Broadcast("updatePlayData");
		DestroyObject(gameObject);
	}
}
