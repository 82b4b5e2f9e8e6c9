/*
 * Runs the player in a top-down scene: Rigidbody forces from the movement axes, turning toward the
 * mouse on the ground plane, a HUD for health and Money, and a gun inventory. Guns are children of
 * the player held in allPlayerGuns, with the active one referenced by _equipedGun, and each gun's
 * GunController decides when switching is allowed. Health lives in _health and is lowered through
 * MinusHP, and the player counts as alive while it is above zero. Movement, aiming and gun changes
 * run only while alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float speed = default;
    public float maxSpeed = default;
    public float health = default;
    /// <summary>
    /// Working inventory; Update copies it back into playerGuns every frame so the public array
    /// shows pickups and swaps.
    /// </summary>
    private GameObject[] allPlayerGuns;
    public GameObject[] playerGuns;
    public int Money = 500;

    private bool _moving;
    private bool _canMove = true;
    private bool _canChangeGuns;
    private Camera _cam;
    private Rigidbody _playerRgb;
    private Plane _groundPlane;
    /// <summary>
    /// Holds the real health; the public health field is only a per-frame mirror, so outside writes
    /// to health are overwritten.
    /// </summary>
    private float _health;
    private float _forceValueV;
    private float _forceValueH;
    private GameObject _equipedGun;
    private GameObject _healthText;
    private GameObject _pointsText;
    private GameObject WarningPanel;
    public GameObject WarningText;

    void Start()
    {
        _health = health;
        allPlayerGuns = new GameObject[playerGuns.Length];

        for(int i = 0; i < playerGuns.Length; i ++)
        {
            allPlayerGuns[i] = playerGuns[i];
        }

        _healthText = GameObject.Find("CurrentHealthText");
        _pointsText = GameObject.Find("CurrentPointsText");
        _healthText.GetComponent<Text>().text = _health.ToString();

        GameObject _camObj = GameObject.FindGameObjectWithTag("MainCamera");
        _cam = _camObj.GetComponent<Camera>();
        _playerRgb = gameObject.GetComponent<Rigidbody>();
        _groundPlane = new Plane(Vector3.up, Vector3.zero);
        
        int _childCount = gameObject.transform.childCount;

        // Takes the equipped gun from active children tagged Gun or SubGun, with the last match
        // winning; Start needs at least one, since it reads _equipedGun.name right after.
        for (int i = 0; i < _childCount; ++i)
        {
            if((gameObject.transform.GetChild(i).gameObject.CompareTag("Gun") && gameObject.transform.GetChild(i).gameObject.activeSelf) || gameObject.transform.GetChild(i).gameObject.CompareTag("SubGun") && gameObject.transform.GetChild(i).gameObject.activeSelf)
            {
                _equipedGun = gameObject.transform.GetChild(i).gameObject;
            }
        }

        WarningPanel = GameObject.Find("WarningPanel");
        WarningText = GameObject.Find("WarningText");
        WarningPanel.SetActive(false);

        Debug.Log(_equipedGun.name);
    }

    void Update()
    {
        health = _health;

        for(int i = 0; i < allPlayerGuns.Length; i ++)
        {
            playerGuns[i] = allPlayerGuns[i];
        }

        SetHealthText();
        SetPointsText();

        if(ReturnAliveState())
        {
            CheckIsMovingStatus();
            
            if(Input.GetButtonDown("Fire2"))
            {
                _health -= 1;
            }

            if(_canMove)
            {
                if(_playerRgb.velocity.magnitude < maxSpeed)
                {
                    // The force is (_forceValueH, 0, _forceValueV) * speed, and those values
                    // already include speed, so it grows with the square: speed 5 and a full axis
                    // give 25. Force is only added while under maxSpeed, which stops acceleration
                    // rather than clamping velocity.
                    _playerRgb.AddForce(new Vector3(_forceValueH, 0, _forceValueV) * speed);
                }
            }

            

            Ray cameraRay = _cam.ScreenPointToRay(Input.mousePosition);
            float rayLength;

            // The plane passes through the world origin facing up, so aiming assumes a floor at y
            // = 0; LookAt keeps the player's own height so it only turns about the vertical axis.
            if (_groundPlane.Raycast(cameraRay, out rayLength))
            {
                Vector3 pointToLook = cameraRay.GetPoint(rayLength);
                Debug.DrawLine(cameraRay.origin, pointToLook, Color.cyan);
                transform.LookAt(new Vector3(pointToLook.x, transform.position.y, pointToLook.z));
            }

            ChangeGuns();

        }
    }

    private void CheckIsMovingStatus()
    {
        float horizontal = 0;
        float vertical = 0;
        bool horizontalStill = false;
        bool verticalStill = false;

        // GetAxisRaw decides whether the key is held and the smoothed GetAxis gives the value, so
        // force drops to zero the moment the key is released instead of fading out.
        if(Input.GetAxisRaw("Horizontal") != 0)
        {
            horizontal = Input.GetAxis("Horizontal");
        }
        else
        {
            horizontalStill = true;
        }

        if(Input.GetAxisRaw("Vertical") != 0)
        {
            vertical = Input.GetAxis("Vertical");
        }
        else
        {
            verticalStill = true;
        }

        _forceValueH = horizontal * speed;
        _forceValueV = vertical * speed;
        // With no input on either axis the body is stopped dead, so the player does not slide
        // after release.
        if(horizontalStill && verticalStill)
        {
            _playerRgb.velocity = Vector3.zero;
            _playerRgb.angularVelocity = Vector3.zero;
        }
    }

    public GameObject ReturnEquipedGun()
    {
        return _equipedGun;
    }

    public void MinusHP(float valueToDecrease)
    {
        _health -= valueToDecrease;
    }

    public bool ReturnAliveState()
    {
        if(_health <= 0)
        {
            return false;
        }
        return true;
    }

    private void SetHealthText()
    {
        _healthText.GetComponent<Text>().text = _health.ToString();
    }

    private void SetPointsText()
    {
        _pointsText.GetComponent<Text>().text = Money.ToString();
    }

    /// <summary>
    /// occupiedSlots counts the slots seen before the first empty one. An empty slot gets the new
    /// gun as an inactive child at the equipped gun's position. With two full slots, the count
    /// reaches 2 and the equipped gun is destroyed and replaced in its own slot.
    /// </summary>
    public void AddNewGun(GameObject newGun)
    {
        int occupiedSlots = 0;

        // Read first because the equipped gun may be destroyed below, and the replacement must
        // appear where it was.
        Vector3 equipedGunPosition = _equipedGun.transform.position;
        
        for(int i = 0; i < allPlayerGuns.Length; i ++)
        {
            if(allPlayerGuns[i] == null)
            {
                // The pickup becomes an inactive child placed at the equipped gun, and
                // ChangeGunsWithoutInput then switches to it only if the current gun allows
                // changing and is not reloading.
                GameObject _guninst = Instantiate(newGun, equipedGunPosition, gameObject.transform.rotation, gameObject.transform);
                allPlayerGuns[i] = _guninst;
                allPlayerGuns[i].SetActive(false);
                ChangeGunsWithoutInput();
                break;
            }
            else
            {
                occupiedSlots += 1;
            }
        }

        Debug.Log("CONTZADA: " + occupiedSlots);

        if(occupiedSlots >= 2)
        {
            Debug.Log("ENTREI NO SEGUNDO TIPO");
            for(int i = 0; i < allPlayerGuns.Length; i ++)
            {
                if(allPlayerGuns[i] == _equipedGun)
                {
                    // Both the slot and _equipedGun are repointed to the new instance, so neither
                    // keeps the destroyed gun.
                    Destroy(_equipedGun);
                    GameObject _guninst = Instantiate(newGun, equipedGunPosition, gameObject.transform.rotation, gameObject.transform);
                    allPlayerGuns[i] = _guninst;
                    _equipedGun = _guninst;
                    break;
                }
            }
        }
        else
        {
            Debug.Log("ENTREI NO PRIMEIRO TIPO");
            for(int i = 0; i < 2; i ++)
            {
                Debug.Log(allPlayerGuns[i].name);
                Debug.Log("IS ACTIVE: " + allPlayerGuns[i].activeSelf);
            }
        }
    }

    private void ChangeGuns()
    {
        // Needs Q, the flag cached from the last frame, and a gun that is not reloading; because
        // _canChangeGuns is refreshed at the end, a gun newly allowing changes takes effect one
        // frame later.
        if(Input.GetKeyDown(KeyCode.Q) && _canChangeGuns && !_equipedGun.GetComponent<GunController>().ReturnReloadValue())
        {
            _canChangeGuns = false;
            int gunsCarried = 0;
            _equipedGun.GetComponent<GunController>().resetShotTrigger();
            _equipedGun.GetComponent<GunController>().ResetStopTrigger();
            // The current gun's fourth child has its local position reset to zero before the gun
            // is hidden.
            if(_equipedGun.transform.GetChild(3).gameObject.transform.localPosition != Vector3.zero)
            {
                _equipedGun.transform.GetChild(3).gameObject.transform.localPosition = Vector3.zero;
            }
            for(int i = 0; i < allPlayerGuns.Length; i ++)
            {
                if(allPlayerGuns[i] != null)
                {
                    gunsCarried += 1;
                }
            }

            // Runs only with exactly two guns: the active one is disabled, and the inactive one is
            // enabled, told it is being switched in, left unable to shoot, and made the equipped
            // gun with its HUD updated.
            if(gunsCarried == 2) 
            {   
                for(int i = 0; i < allPlayerGuns.Length; i ++)
                {
                    if(allPlayerGuns[i].activeSelf)
                    {
                        allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                        allPlayerGuns[i].SetActive(false);
                    }
                    else
                    {
                        allPlayerGuns[i].SetActive(true);
                        allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                        allPlayerGuns[i].GetComponent<GunController>().ChangingGuns(true);
                        allPlayerGuns[i].GetComponent<GunController>().RestartTimer();
                        _equipedGun = allPlayerGuns[i].gameObject;
                        _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                    }
                }
            }
        }

        _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
    }

    private void ChangeGunsWithoutInput()
    {
        // Same swap as ChangeGuns, without the Q key or the trigger and child resets, and it runs
        // with two or more guns instead of exactly two.
        if(_canChangeGuns && !_equipedGun.GetComponent<GunController>().ReturnReloadValue())
        {
            _canChangeGuns = false;
            int gunsCarried = 0;
            for(int i = 0; i < allPlayerGuns.Length; i ++)
            {
                if(allPlayerGuns[i] != null)
                {
                    gunsCarried += 1;
                }
            }

            if(gunsCarried >= 2) 
            {   
                for(int i = 0; i < allPlayerGuns.Length; i ++)
                {
                    if(allPlayerGuns[i].activeSelf)
                    {
                        allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                        allPlayerGuns[i].SetActive(false);
                    }
                    else
                    {
                        allPlayerGuns[i].SetActive(true);
                        allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                        allPlayerGuns[i].GetComponent<GunController>().ChangingGuns(true);
                        allPlayerGuns[i].GetComponent<GunController>().RestartTimer();
                        _equipedGun = allPlayerGuns[i].gameObject;
                        _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                    }
                }
            }
        }

        _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
    }

    public void SetNewWarningText(bool activate, string txt)
    {
        // The text is only written when showing the panel; hiding leaves the old text in place.
        if(activate)
        {
            WarningPanel.SetActive(true);
            WarningText.GetComponent<Text>().text = txt;
        }
        else
        {
            WarningPanel.SetActive(false);
        }
    }

    public bool returnAllGunSlotsOccupation()
    {
        int gunsCarried = 0;
        for(int i = 0; i < allPlayerGuns.Length; i ++)
        {
            if(allPlayerGuns[i] != null)
            {
                gunsCarried += 1;
            }
        }

        // True once at least two slots hold a gun, whatever their positions.
        if(gunsCarried >= 2) 
        {   
            return true;
        }
        return false;
    }

    
}
