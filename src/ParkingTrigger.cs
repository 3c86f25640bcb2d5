using UnityEngine;

public class ParkingTrigger : MonoBehaviour
{
    public static GameObject PlayerCar;

    // The player's car parks in this zone: it is cleared and becomes the respawn point.
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != PlayerCar)
            return;
        gameObject.SetActive(false);
        GamePlay.respawnObject = gameObject;
        GamePlay gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
        gamePlay.enemyDown();
        gamePlay.LeveComplete();
    }
}
