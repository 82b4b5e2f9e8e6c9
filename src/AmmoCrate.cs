/*
 * Sells extra magazines for points. While the player stands inside this object's trigger, the
 * prompt is shown through PlayerController. Pressing E then takes ammoCost from the player's Money
 * and adds one magazine to whichever gun is equipped at that moment. The trigger callbacks set
 * _canInteract, which Update reads every frame.
 */
using UnityEngine;

public class AmmoCrate : MonoBehaviour
{
    public int ammoCost;
    private string ammoText;

    private PlayerController _playerController;

    private bool _canInteract;
    // Start is called before the first frame update
    void Start()
    {
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // Built once in Start, so a later change to ammoCost does not show in the prompt.
        ammoText = "PRESS ``E`` TO BUY AMMO FOR " + ammoCost + " POINTS!";
    }

    // Update is called once per frame
    void Update()
    {
        if (_canInteract && Input.GetKeyDown(KeyCode.E))
        {
            // Money equal to the cost is enough; e.g. 500 money and a cost of 500 leaves 0. Each E
            // press buys exactly one magazine.
            if (ammoCost <= _playerController.Money)
            {
                _playerController.Money = _playerController.Money - ammoCost;
                _playerController.ReturnEquipedGun().GetComponent<GunController>().AddToMags();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _canInteract = true;
            _playerController.SetNewWarningText(true, ammoText);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _canInteract = false;
            _playerController.SetNewWarningText(false, ammoText);
        }
    }
}
