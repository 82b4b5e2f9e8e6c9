/*
 * Drives one zombie. At spawn it picks the nearest entry wall its rays reach and walks its
 * NavMeshAgent there; after the wall is broken and crossed, it chases the player. Damage arrives
 * through DecreaseHealth and is acted on in Update, which pays the player and removes the zombie.
 * WallCode.EnterZone freezes steering through TransitionToNewPos and releases it with
 * ReturnMovement, which switches the target to the player. The first child must hold a
 * ZombieAttack, which Update asks whether the player is being touched.
 */
using UnityEngine;
using UnityEngine.AI;


public class ZombieController : MonoBehaviour
{
    public float health;
    public int moneyGivenOnDeath = 25;
    public LayerMask layerMaskToEntryWall;
    public GameObject following;

    private float _health;
    private GameObject _target;
    private NavMeshAgent _agent;

    private GameObject[] allEntryWalls;
    private float[] _distanceToEntryWalls;

    /// <summary>
    /// When TransitionToNewPos sets this, Update skips all steering, so a destination set from
    /// outside holds.
    /// </summary>
    private bool stopMovement = false;

    private GameObject selectedWall;

    /// <summary>
    /// Records whether the zombie is inside an entry wall trigger, which decides if dying must
    /// lower that wall's zombiesAttacking count.
    /// </summary>
    private bool enteredWallTrigger;

    // Start is called before the first frame update
    void Start()
    {
        // The inspector health is copied once, and Update copies _health back out each frame, so
        // edits to the public field after Start have no effect.
        _health = health;

        _agent = gameObject.GetComponent<NavMeshAgent>();

        LocateTarget(true);
    }

    // Update is called once per frame
    void Update()
    {

        health = _health;

        if (_health <= 0)
        {
            GameObject playerGameObject = GameObject.FindGameObjectWithTag("Player");
            // The player gets moneyGivenOnDeath in both branches: with the default 25, Money 100
            // becomes 125.
            if (_target != playerGameObject)
            {
                playerGameObject.GetComponent<PlayerController>().Money += moneyGivenOnDeath;
            }
            else
            {
                _target.GetComponent<PlayerController>().Money += moneyGivenOnDeath;
            }

            // Destroying an object inside a trigger does not raise OnTriggerExit on the wall, so
            // the count is lowered here to keep the wall from staying UnderAttack.
            if (enteredWallTrigger)
            {
                selectedWall.GetComponent<WallCode>().zombiesAttacking -= 1;
            }
            
            // Destroy takes effect at the end of the frame, so the return keeps the rest of Update
            // from steering a dead zombie.
            Destroy(gameObject);
            return;
        }

        if (_target != null)
        {
            if (!stopMovement)
            {
                following = _target;

                if (_target.gameObject.tag == "Player")
                {
                    // While the attack child touches the player, the agent is stopped so the
                    // zombie stands still while hitting.
                    if (gameObject.transform.GetChild(0).gameObject.GetComponent<ZombieAttack>().returnTouchingTargetBool() == false)
                    {
                        _agent.isStopped = false;

                        Vector3 targetPosition = _target.transform.position;

                        RaycastHit hit;
                        // The ray has no layer mask, so any collider in the way can be hit first;
                        // the zombie turns to face the player only when the player is the first
                        // thing hit.
                        if (Physics.Raycast(gameObject.transform.position, targetPosition - gameObject.transform.position, out hit, Mathf.Infinity))
                        {

                            if (hit.collider.CompareTag("Player"))
                            {
                                transform.LookAt(new Vector3(_target.transform.position.x, transform.position.y, _target.transform.position.z));
                            }


                        }
                        else
                        {
                            // A ray that hits nothing makes the zombie face its first child
                            // instead.
                            transform.LookAt(gameObject.transform.GetChild(0).transform.position);
                        }

                        _agent.SetDestination(targetPosition);
                    }
                    else
                    {
                        _agent.isStopped = true;
                    }
                }
                else
                {
                    transform.LookAt(new Vector3(_target.transform.position.x, transform.position.y, _target.transform.position.z));
                    // For a wall target the destination uses the zombie's own height, so the agent
                    // is not aimed above or below its level.
                    _agent.SetDestination(new Vector3(_target.transform.position.x, gameObject.transform.position.y, _target.transform.position.z));
                }

               
            }
        }
    }

    /// <summary>
    /// Locates the <see cref="GameObject"/> that the zombie will attack or target. 
    /// </summary>
    /// <param name="outside">when the <see cref="bool"/> is true, it targets the nearest entry wall, otherwise the player.</param>
    public void LocateTarget(bool outside)
    {
        if (outside)
        {
            // Each tagged wall is replaced by its first child, so distances and targets refer to
            // that child.
            allEntryWalls = GameObject.FindGameObjectsWithTag("EntryWall");

            for (int i = 0; i < allEntryWalls.Length; i++)
            {
                allEntryWalls[i] = allEntryWalls[i].transform.GetChild(0).gameObject;
            }

            // Entries stay 0 for walls the ray does not reach, and the selection loop skips zeros.
            _distanceToEntryWalls = new float[allEntryWalls.Length];


            float lowestDistanceToEntryWall;
            // This reads 0 from the fresh array; the ray loop then overwrites it with the distance
            // of the last wall hit.
            lowestDistanceToEntryWall = _distanceToEntryWalls[0];

            for (int i = 0; i < allEntryWalls.Length; i++)
            {
                Vector3 direction = allEntryWalls[i].transform.position - gameObject.transform.position;
                RaycastHit hit;

                // The mask picks which layers can stop the ray, and Collide lets trigger colliders
                // be hit, so the distance is to the first masked collider on the line.
                if (Physics.Raycast(gameObject.transform.position, direction, out hit, Mathf.Infinity, layerMaskToEntryWall, QueryTriggerInteraction.Collide))
                {
                    Debug.DrawRay(gameObject.transform.position, direction, Color.cyan, 1000f);

                    _distanceToEntryWalls[i] = hit.distance;
                    // Each hit overwrites _target, which leaves the last wall hit as the starting
                    // choice for the selection loop.
                    _target = allEntryWalls[i];
                    lowestDistanceToEntryWall = _distanceToEntryWalls[i];

                    Debug.DrawRay(hit.point, Vector3.up, Color.red, 1000f);
                }
            }

            // One pass a wall, each taking the first wall closer than the current best, so the
            // nearest wall is always reached.
            for (int j = 0; j < _distanceToEntryWalls.Length; j++)
            {
                for (int i = 0; i < _distanceToEntryWalls.Length; i++)
                {
                    // With distances 0, 8, 5 and 12, the start is 12; the first pass picks 8, the
                    // second picks 5, and the zero entry is never chosen.
                    if (_distanceToEntryWalls[i] < lowestDistanceToEntryWall && _distanceToEntryWalls[i] != 0)
                    {
                        lowestDistanceToEntryWall = _distanceToEntryWalls[i];
                        _target = allEntryWalls[i];
                        break;
                    }
                }
            }

            // If the chosen child is itself named EntryWall, its first child becomes the target,
            // which moves selectedWall one level down as well.
            if (_target.gameObject.name == "EntryWall")
            {
                _target = _target.transform.GetChild(0).gameObject;
            }

            // Update uses this wall's WallCode when the zombie dies inside a wall trigger.
            selectedWall = _target.transform.parent.gameObject;


        }
        else
        {
            // With outside false, the target is the Player-tagged object and selectedWall keeps
            // its earlier value.
            _target = GameObject.FindGameObjectWithTag("Player");
        }

        
    }

    public void DecreaseHealth(float valueToDecrease)
    {
        // No check happens here; the zombie is removed on the next Update where _health is at or
        // below zero, so overkill damage needs no special case.
        _health -= valueToDecrease;
    }

    public void TransitionToNewPos(Vector3 desiredPosition)
    {
        _agent.SetDestination(desiredPosition);

        // Set after the destination so that Update stops replacing it.
        stopMovement = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("EntryWall"))
        {
            enteredWallTrigger = true;
            Debug.Log("ENTERED: " + enteredWallTrigger);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("EntryWall"))
        {
            enteredWallTrigger = false;
            Debug.Log("EXITED: " + enteredWallTrigger);
        }
    }

    public void ReturnMovement()
    {
        // The guard makes repeated calls harmless: only the first call after TransitionToNewPos
        // retargets the zombie to the player.
        if (stopMovement)
        {
            stopMovement = false;
            LocateTarget(false);
        }
        
    }

    public void ModifySpeed(int valueToAdd)
    {
        // The speed change applies only while _agent is null, which holds when this runs before
        // Start has fetched the agent; after that the call changes nothing.
        if (_agent == null)
        {
            _agent = gameObject.GetComponent<NavMeshAgent>();
            Debug.Log("AGENT IS " + _agent);
            Debug.Log("AGENT SPEED IS " + _agent.speed.GetType());
            _agent.speed += valueToAdd; 
        }
    }

}
