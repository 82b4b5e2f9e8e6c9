/*
 * Runs one gun held under the player: firing by type, ammo, magazines and reload, with a single
 * GunTimer reused for three waits. Whenever the gun cannot shoot, Update waits 2 s on the timer
 * before allowing fire. Each shot then restarts the timer with rateOfFire, and R restarts it with
 * reloadTime. Child 0 is the bullet spawn point, child 1 the muzzle particle system and child 2
 * the casing ejection point. Other scripts read state through ReturnWeaponsHudVars,
 * CanSubstituteIt and ReturnCanChangeGuns, and set it through ChangeCanShootStatus, RestartTimer
 * and AddToMags.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunController : MonoBehaviour
{
    public GameObject bulletPrefab;
    public GameObject bulletCapsule;

    public float damage;

    //0 - Pistol, 1- Machinegun, 2- Shotgun
    public int gunType;

    public float rateOfFire;

    public float maxAmmo;

    public float reloadTime;

    public float spreadValue;

    private Animator _animator;

    private float _currentAmmo;

    private Transform _bulletSpawnPoint;

    /// <summary>
    /// False until the 2 s wait after Start or after ChangeCanShootStatus(false) has passed; gates
    /// all firing and reloading.
    /// </summary>
    private bool _canShoot;

    /// <summary>
    /// Set by a shot and cleared when the timer signals, which is how rateOfFire limits fire.
    /// </summary>
    private bool _shot;

    private bool _reload;

    /// <summary>
    /// True from Start until the first frame the gun can shoot; reported to the HUD as state 2.
    /// </summary>
    private bool _changing;

    private bool _hasAmmo = true;

    private GunTimer _gunTimer;

    /// <summary>
    /// Working count of spare magazines, copied from the public extraMags in Start and changed only
    /// by this class.
    /// </summary>
    private float _extraMags;

    public float extraMags;

    //UI 
    private GameObject _weaponsHud;
    
    /// <summary>
    /// Makes Update reset the timer at the start of its next run, so a wait can begin fresh.
    /// </summary>
    private bool _restartTimer;

    private GameObject _weaponOwner;

    // Start is called before the first frame update
    void Start()
    {
        _gunTimer = gameObject.GetComponent<GunTimer>();

        _bulletSpawnPoint = gameObject.transform.GetChild(0).gameObject.transform;

        _currentAmmo = maxAmmo;

        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");

        // The parent must carry PlayerController; Update reads its alive state every frame.
        _weaponOwner = gameObject.transform.parent.gameObject;

        _changing = true;

        _extraMags = extraMags;

        _animator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_weaponOwner.GetComponent<PlayerController>().ReturnAliveState())
        {
            if (_restartTimer)
            {
                _gunTimer.Reiniciar();
                _restartTimer = false;
            }

            // Iniciar ignores calls while a countdown runs, so the 2 s wait only begins from a
            // reset timer, such as the reset RestartTimer requests.
            if (!_canShoot)
            {
                _gunTimer.Iniciar(2f);
                _canShoot = _gunTimer.Sinalizar();
            }
            else
            {
                ChangingGuns(false);

                switch (gunType)
                {
                    case 0:
                        PistolBehaviour();

                        // Ammo is checked after the shot, so firing the last round marks the gun
                        // empty for the next frame.
                        CheckAmmo();

                        break;

                    case 1:
                        MachineGunBehaviour();

                        CheckAmmo();
                        break;

                    case 2:
                        ShotgunBehaviour();

                        CheckAmmo();
                        break;
                }

                // Runs every frame the gun can shoot, whatever gunType is; an unknown gunType
                // still reloads but never fires.
                ReloadGun();
            }
        }
    }

    private void PistolBehaviour()
    {
        // One shot per click; a click clears _shot once the rateOfFire timer has fired, so
        // rateOfFire spaces clicks. Nothing fires while reloading.
        if (Input.GetButtonDown("Fire1") && _hasAmmo && !_reload)
        {
            if (_gunTimer.Sinalizar())
            {
                _shot = false;
            }

            if (!_shot)
            {
                defineShotTrigger();

                float spread = Random.Range(-spreadValue, spreadValue);

                // Spread is added to the raw quaternion y component rather than to an angle, so
                // spreadValue is not in degrees.
                Quaternion bulletRotation = new Quaternion(_bulletSpawnPoint.rotation.x, _bulletSpawnPoint.rotation.y + spread, _bulletSpawnPoint.rotation.z, _bulletSpawnPoint.rotation.w);

                GameObject bullet = Instantiate(bulletPrefab, _bulletSpawnPoint.position, bulletRotation);

                bullet.GetComponent<BulletBehaviour>().SetBulletDamage(damage);

                // Stop then Play restarts the muzzle effect for each shot.
                gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Stop();
                gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Play();

                GameObject casing = Instantiate(bulletCapsule, gameObject.transform.GetChild(2).transform.position, Quaternion.identity);

                casing.GetComponent<Rigidbody>().AddForce(gameObject.transform.GetChild(2).transform.right * 3.2f, ForceMode.Impulse);

                // Reset comes first because Iniciar does nothing while a countdown runs. Once this
                // rateOfFire wait signals, the signal stays set, so the next click fires at once;
                // an earlier click does nothing.
                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);
                _shot = true;
                _currentAmmo--;
            }
        }
    }

    private void MachineGunBehaviour()
    {
        if (Input.GetButtonDown("Fire1") && _hasAmmo && !_reload)
        {
            gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Play();
        }

        if (Input.GetButton("Fire1") && _hasAmmo && !_reload)
        {
            // Holding fire shoots once, then waits: _shot clears when the rateOfFire countdown
            // signals, so e.g. rateOfFire 0.1 gives about ten rounds a second.
            if (!_shot)
            {
                defineShotTrigger();

                float spread = Random.Range(-spreadValue, spreadValue);

                Quaternion bulletRotation = new Quaternion(_bulletSpawnPoint.rotation.x, _bulletSpawnPoint.rotation.y + spread, _bulletSpawnPoint.rotation.z, _bulletSpawnPoint.rotation.w);

                GameObject bullet = Instantiate(bulletPrefab, _bulletSpawnPoint.position, bulletRotation);

                bullet.GetComponent<BulletBehaviour>().SetBulletDamage(damage);

                gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Play();

                GameObject casing = Instantiate(bulletCapsule, gameObject.transform.GetChild(2).transform.position, Quaternion.identity);

                casing.GetComponent<Rigidbody>().AddForce(gameObject.transform.GetChild(2).transform.right * 3.2f, ForceMode.Impulse);

                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);
                _shot = true;
                _currentAmmo--;
            }

            if (_gunTimer.Sinalizar())
            {
                _shot = false;
            }
        }
        else if (Input.GetButtonUp("Fire1") || !_hasAmmo)
        {
            gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Stop();

            defineStopTrigger();
        }
    }

    private void ShotgunBehaviour()
    {
        if (Input.GetButtonDown("Fire1") && _hasAmmo && !_reload)
        {
            if (_gunTimer.Sinalizar())
            {
                _shot = false;
            }

            if (!_shot)
            {
                defineShotTrigger();

                float spread = Random.Range(-spreadValue, spreadValue);

                Quaternion bulletRotation = new Quaternion(_bulletSpawnPoint.rotation.x, _bulletSpawnPoint.rotation.y + spread, _bulletSpawnPoint.rotation.z, _bulletSpawnPoint.rotation.w);

                GameObject bullet = Instantiate(bulletPrefab, _bulletSpawnPoint.position, bulletRotation);

                bullet.GetComponent<BulletBehaviour>().SetBulletDamage(damage);

                // Three more bullets, each with its own spread: four in all for one round of ammo.
                for (int i = 0; i < 3; i++)
                {
                    float pelletSpread = Random.Range(-spreadValue, spreadValue);

                    Quaternion pelletRotation = new Quaternion(_bulletSpawnPoint.rotation.x, _bulletSpawnPoint.rotation.y + pelletSpread, _bulletSpawnPoint.rotation.z, _bulletSpawnPoint.rotation.w);

                    bullet = Instantiate(bulletPrefab, _bulletSpawnPoint.position, pelletRotation);

                    bullet.GetComponent<BulletBehaviour>().SetBulletDamage(damage);
                }

                gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Stop();
                gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().Play();

                GameObject casing = Instantiate(bulletCapsule, gameObject.transform.GetChild(2).transform.position, Quaternion.identity);

                casing.GetComponent<Rigidbody>().AddForce(gameObject.transform.GetChild(2).transform.right * 3.2f, ForceMode.Impulse);

                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);
                _shot = true;
                _currentAmmo--;
            }
        }
    }

    /// <summary>
    /// Only possible with a magazine not full and a spare left. E.g. 3 of 12 rounds with 2 spares:
    /// R starts it, and after reloadTime the gun holds 12 with 1 spare. Leftover rounds are not
    /// kept.
    /// </summary>
    private void ReloadGun()
    {
        if (_currentAmmo < maxAmmo && _extraMags > 0f)
        {
            if (Input.GetKeyDown(KeyCode.R) && !_reload)
            {
                _reload = true;
                // Resetting drops any rate-of-fire countdown, so the Iniciar below uses
                // reloadTime.
                _gunTimer.Reiniciar();
            }

            if (_reload)
            {
                if (gunType == 1)
                {
                    // Clears animator triggers set during held fire so they do not play after the
                    // reload.
                    ResetStopTrigger();

                    resetShotTrigger();
                }

                // Starts once per reload; later calls are ignored until a reset.
                _gunTimer.Iniciar(reloadTime);

                if (_gunTimer.Sinalizar())
                {
                    _hasAmmo = true;
                    _currentAmmo = maxAmmo;
                    _extraMags--;

                    _reload = false;
                }
            }
        }
    }

    private void CheckAmmo()
    {
        if (_currentAmmo <= 0f)
        {
            _hasAmmo = false;
        }
        else
        {
            _hasAmmo = true;
        }
    }

    /// <summary>
    /// [0] MAXIMUM AMMO - [1] CURRENT AMMO - [2] EXTRA MAGS - [3] STATE
    /// State 0 = --- 1 = RELOAD 2 = CHANGING
    /// </summary>
    public float[] ReturnWeaponsHudVars()
    {
        float weaponState=0f;

        // Reload takes priority over changing when both are set.
        if (_reload)
        {
            weaponState = 1f;
        }
        else if (_changing)
        {
            weaponState = 2f;
        }

        return new float[4] { maxAmmo, _currentAmmo, _extraMags, weaponState};
    }

    public void ChangeCanShootStatus(bool newStatus)
    {
        // Setting false makes Update run the 2 s wait again.
        _canShoot = newStatus;
    }

    public void ChangeWeaponsHud()
    {
        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");

        _weaponsHud.GetComponent<WeaponsHud>().ReSelectGun();
    }

    public void ChangingGuns(bool valueToChangeTo)
    {
        _changing = valueToChangeTo;
    }

    public bool ReturnCanChangeGuns()
    {
        // Reports _canShoot, which is false during the 2 s wait.
        return _canShoot;
    }

    public bool ReturnReloadValue()
    {
        return _reload;
    }

    public void RestartTimer()
    {
        _restartTimer = true;
    }

    public void AddToMags()
    {
        // No upper limit on spare magazines.
        _extraMags++;
    }

    public bool CanSubstituteIt()
    {
        if (!_changing && !_reload)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void defineShotTrigger()
    {
        _animator.SetTrigger("Shot");
    }
    public void defineStopTrigger()
    {
        _animator.SetTrigger("Stop");
    }

    public void resetShotTrigger()
    {
        _animator.ResetTrigger("Shot");
    }

    public void ResetStopTrigger()
    {
        _animator.ResetTrigger("Stop");
    }
}
