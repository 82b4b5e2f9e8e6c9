/*
 * Tracks a wall's health as a row of plank objects, counts enemies inside its trigger, and lets
 * the player rebuild planks for money by holding E while no enemies are inside. Zombies lower
 * Health through TakeDamage. Once Health reaches zero, their attack script calls EnterZone every
 * frame. EnterZone moves the zombie to a point past the wall and then hands it back to chasing the
 * player.
 */
using UnityEngine;

public class WallCode : MonoBehaviour
{
    public float Health;
    private float _maxHelth;
    public bool UnderAttack;
    public int GainPerPlankFixed;
    private GameObject[] planks;
    public Vector3 newPos;
    public int zombiesAttacking;

    
    private bool playerInteracting, timerIniciado;
    PlayerController _playerController;
    private string wallFix;
    private AudioSource _thisAudioSource;
    private GunTimer _gunTimer;

    // Start is called before the first frame update
    void Start()
    {
        // _maxHelth is taken from the inspector value of Health before any damage, so it caps
        // repairs and sets how many planks Update walks.
        _maxHelth = Health;
        Transform planksParent = gameObject.transform.Find("Planks");
        // The Planks child must have at least as many children as _maxHelth rounds up to, because
        // Update indexes planks up to that bound.
        planks = new GameObject[planksParent.childCount];
        for (int i = 0; i < planksParent.childCount; i++)
        {
            planks[i] = planksParent.transform.GetChild(i).gameObject;
        }

        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        wallFix = "HOLD ``E`` TO FIX THE WALL PLANKS TO GAIN " + GainPerPlankFixed + " POINTS! (ZOMBIES MUST NOT BE ATTACKING THE WALL FOR IT TO WORK)";
        _thisAudioSource = gameObject.GetComponent<AudioSource>();
        _gunTimer = gameObject.GetComponent<GunTimer>();
    }

    // Update is called once per frame
    void Update()
    {

        // Plank i is shown while i is below Health: with _maxHelth 5 and Health 2.5, planks 0 to 2
        // stay active and 3 and 4 are hidden.
        for (int i = 0; i < _maxHelth; i++)
        {
            if (i >= Health)
            {
                planks[i].SetActive(false);
            }
            else
            {
                planks[i].SetActive(true);
            }
        }


        if (Health <= 0)
        {
            planks[0].SetActive(false);
        }
        else
        {
            planks[0].SetActive(true);
        }

        // A negative count matches neither branch and leaves UnderAttack as it was.
        if (zombiesAttacking > 0)
        {
            UnderAttack = true;
        }
        else if (zombiesAttacking == 0)
        {
            UnderAttack = false;
        }

        if (playerInteracting && !UnderAttack && zombiesAttacking <= 0)
        {
            if (Input.GetKey(KeyCode.E))
            {
                // timerIniciado makes Iniciar run once per hold instead of on every frame that E
                // is down.
                if (!timerIniciado)
                {
                    _gunTimer.Iniciar(2f);
                    timerIniciado = true;
                }

                if (Health < _maxHelth && _gunTimer.Sinalizar())
                {
                    // Stopping first makes each repaired plank play the sound from its start, even
                    // if the previous clip is still going.
                    if (_thisAudioSource.isPlaying)
                    {
                        _thisAudioSource.Stop();
                    }
                    _thisAudioSource.Play();

                    Repair();
                }
            }
        }

        // Letting go of E throws away partial progress, so the next plank needs a full two
        // seconds again, wherever E is let go.
        if (Input.GetKeyUp(KeyCode.E))
        {
            _gunTimer.Reiniciar();
            timerIniciado = false;
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy")) //sees if the entered object is a enemy
        {
            // Each enemy entering adds one; OnTriggerExit, or a zombie dying inside the trigger,
            // takes it back off.
            zombiesAttacking++;
        }

        if (other.gameObject.CompareTag("Player"))
        {
            playerInteracting = true;
            _playerController.SetNewWarningText(true, wallFix);
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy")) //detects de exit of a enemy
        {
            zombiesAttacking--;
        }

        if (other.gameObject.CompareTag("Player"))
        {
            playerInteracting = false;
            _playerController.SetNewWarningText(false, wallFix);
        }
    }

    /// <summary>
    /// Removes a specific amount of health points from the entry wall
    /// </summary>
    /// <param name="damageToBeTaken"></param>
    public void TakeDamage(float damageToBeTaken)
    {
        // Negative results are clamped: Health 2 hit for 3 goes to -1 and then to 0, so the plank
        // display and repairs never see a negative value.
        Health -= damageToBeTaken;
        if (Health < 0)
        {
            Health = 0f;
        }
    }

    public void EnterZone(GameObject zombie)
    {
        // The destination is the second child of the wall's sixth child, so the wall hierarchy
        // must keep that order.
        Vector3 zonePos = gameObject.transform.GetChild(5).gameObject.transform.GetChild(1).gameObject.transform.position;

        // The zombie's own height is kept, so the agent is sent only across the ground plane.
        newPos = new Vector3(zonePos.x, zombie.transform.position.y, zonePos.z);

        // This sets the zombie's stopMovement, so the zombie's own Update no longer overrides this
        // destination while it climbs.
        zombie.GetComponent<ZombieController>().TransitionToNewPos(newPos);

        // Vector3 equality uses a small tolerance; until the zombie reaches the point, this check
        // fails and EnterZone keeps being called each frame.
        if (zombie.transform.position == newPos)
        {
            // Clearing the attack flag stops those per-frame calls, and ReturnMovement retargets
            // the zombie at the player.
            zombie.transform.GetChild(0).gameObject.GetComponent<ZombieAttack>().interactingWithWall = false;
            zombie.GetComponent<ZombieController>().ReturnMovement();
            
        }
        
    }

    void Repair()
    {
        // One plank pays GainPerPlankFixed and adds one Health: with 10 per plank, Health 3 of 5
        // becomes 4 and Money rises by 10.
        _playerController.Money += GainPerPlankFixed;
        Health ++;
        // Resetting the timer and the flag means the next plank needs a fresh Iniciar while E
        // stays held.
        _gunTimer.Reiniciar();
        timerIniciado = false;
    }


}
