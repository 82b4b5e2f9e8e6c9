using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop point that sells Gun for moneyCost points while the player stands in its trigger.
/// </summary>
public class WeaponCrate : MonoBehaviour
{
    public int moneyCost;
    private string weaponText, tradeWeaponText;
    public GameObject Gun;

    PlayerController _playerController;

    private bool _canInteract;

    // Start is called before the first frame update
    void Start()
    {
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // Texts are built once in Start, so later changes to moneyCost or Gun are not reflected.
        weaponText = "PRESS ``E`` TO BUY " + Gun.gameObject.name + " FOR " + moneyCost + " POINTS!";
        tradeWeaponText = "PRESS ``E`` TO BUY AND TRADE YOUR EQUIPPED GUN TO GET A " + Gun.gameObject.name + " FOR " + moneyCost + " POINTS";
    }

    // Update is called once per frame
    void Update()
    {
        if (_canInteract && Input.GetKeyDown(KeyCode.E)) //basically acts as "BUY" bttn
        {
            // The purchase goes ahead only if the equipped gun allows being substituted and the
            // player has at least moneyCost points.
            if (_playerController.ReturnEquipedGun().GetComponent<GunController>().CanSubstituteIt()) //checks if the equipped gun can be substituted
            {
                if (moneyCost <= _playerController.Money) //checks if has money to buy the gun
                {
                    
                    _playerController.Money -= moneyCost; //basically BUYS the gun
                    _playerController.AddNewGun(Gun); // adds the new gun to the player inventory
                }
            }
            
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            string prompt = " ";
            _canInteract = true;
            
            // With every gun slot taken the prompt says the equipped gun will be traded.
            if (_playerController.returnAllGunSlotsOccupation())
            {
                prompt = tradeWeaponText;
            }
            else
            {
                prompt = weaponText;
            }
            _playerController.SetNewWarningText(true, prompt); //sets a new instruction warning (HUD)
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _canInteract = false;
            string prompt;

            if (_playerController.returnAllGunSlotsOccupation())
            {
                prompt = tradeWeaponText;
            }
            else
            {
                prompt = weaponText;
            }
            // The hide call is passed weaponText whatever the slot state.
            _playerController.SetNewWarningText(false, weaponText); //sets a new instruction warning (HUD)
        }
    }
}
