/*
 * Mirrors the equipped gun's state onto four HUD texts each frame. The gun is looked up from the
 * player and cached. While the cache is null, Update fetches the gun again instead of drawing, so
 * that frame shows nothing new.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsHud : MonoBehaviour
{
    public GameObject[] textGameObjects;

    GameObject _playerGo, _playerGun;
    private float[] _gunInformation;

    // Start is called before the first frame update
    void Start()
    {
        _playerGo = GameObject.FindGameObjectWithTag("Player");
    }

    public void ReSelectGun()
    {
        // The result is cached, so a gun change shows only after this is called again or the
        // cached gun compares as null.
        _playerGun = _playerGo.GetComponent<PlayerController>().ReturnEquipedGun();
    }

    // Update is called once per frame
    void Update()
    {
        if (_playerGun != null)
        {
            _gunInformation = _playerGun.GetComponent<GunController>().ReturnWeaponsHudVars();

            textGameObjects[0].GetComponent<Text>().text = "/ " + _gunInformation[0];
            textGameObjects[1].GetComponent<Text>().text = _gunInformation[1].ToString();
            textGameObjects[2].GetComponent<Text>().text = _gunInformation[2].ToString();

            // Index 3 is a state code; any value other than 0, 1 or 2 leaves the last state text
            // on screen.
            if (_gunInformation[3] == 0)
            {
                textGameObjects[3].GetComponent<Text>().text = "READY";
            }
            if (_gunInformation[3] == 1)
            {
                textGameObjects[3].GetComponent<Text>().text = "RELOADING...";
            }
            if (_gunInformation[3] == 2)
            {
                textGameObjects[3].GetComponent<Text>().text = "EQUIPPING...";
            }
            
        }
        else
        {
            ReSelectGun();
        }
    }
}
