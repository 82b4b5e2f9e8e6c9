using UnityEngine;

/// <summary>
/// Zombie hit box that damages the player or an entry wall once every attackTimer seconds while
/// touching it.
/// </summary>
public class ZombieAttack : MonoBehaviour
{
    public float attackDamage;
    public float attackTimer;

    private bool _touchingTarget;
    private GameObject _target;
    private GameObject _wall;

    private GunTimer _gunTimer;

    public bool interactingWithWall;

    // Start is called before the first frame update
    void Start()
    {
        _gunTimer = gameObject.GetComponent<GunTimer>();
    }

    // Update is called once per frame
    void Update()
    {

        Debug.Log("TOUCHINPLAYER: " + _touchingTarget);
        if (_touchingTarget)
        {
            // Called every frame while touching, so the timer's Iniciar must tolerate repeated
            // calls for hits to happen.
            _gunTimer.Iniciar(attackTimer);
            if (_gunTimer.Sinalizar())
            {
                if (_target.gameObject.CompareTag("Player")) //Se Target for o jogador, ele dano no jogador
                {
                    _target.GetComponent<PlayerController>().MinusHP(attackDamage);
                    _gunTimer.Reiniciar();
                }
                else if (_target.gameObject.CompareTag("EntryWall"))
                {
                    // A wall at zero Health is not hit any more; the zombie switches to climbing
                    // through it.
                    if (_target.GetComponent<WallCode>().Health > 0)
                    {
                        _target.GetComponent<WallCode>().TakeDamage(attackDamage);
                        _gunTimer.Reiniciar();
                    }
                    else
                    {
                        // The timer is not reset here, so the climb request runs every frame until
                        // the wall clears the flag. The wall is kept, as the player may become the
                        // target during the climb.
                        _wall = _target;
                        interactingWithWall = true;
                    }
                }
            }
        }
        else
        {
            _gunTimer.Reiniciar();
        }


        if (interactingWithWall)
        {
            // Passes the zombie root, this hit box's parent, which must hold the ZombieController.
            _wall.GetComponent<WallCode>().EnterZone(gameObject.transform.parent.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("EntryWall"))
        {
            // Set for walls as well as the player; both count as the current target.
            _touchingTarget = true;
            _target = other.gameObject;
        }
    }

    public bool returnTouchingTargetBool()
    {
        return _touchingTarget;
    }

    private void OnTriggerExit(Collider other)
    {
        // Only the target leaving clears the touch.
        if (other.gameObject == _target)
        {
            _touchingTarget = false;
        }
    }
}
