/*
 * Moves a fired projectile along its forward axis and removes it after a lifetime. On touching a
 * solid collider it either damages an Enemy through ZombieController and disappears, or disappears
 * on a Wall, EntryWall or Crate. GunController sets the damage right after Instantiate.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    public float bulletSpeed;
    private Rigidbody _bulletRgb;

    /// <summary>
    /// Lifetime in seconds, counted down in place each frame; e.g. 2 at 60 frames a second lasts
    /// about 120 frames.
    /// </summary>
    public float duration;

    /// <summary>
    /// Stays 0 unless SetBulletDamage is called, so a bullet spawned without it deals no damage.
    /// </summary>
    private float _bulletDamage;
    
    // Start is called before the first frame update
    void Start()
    {
        _bulletRgb = gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // The bullet flies straight ahead at bulletSpeed for as long as it lives.
        _bulletRgb.velocity = transform.forward * bulletSpeed;

        duration -= Time.deltaTime;

        if (duration <= 0f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Gun") || !other.gameObject.CompareTag("SubGun"))
        {
            // Trigger colliders are flown through; only solid colliders can stop or damage the
            // bullet.
            if (other.GetComponent<Collider>() && !other.GetComponent<Collider>().isTrigger)
            {
                // A solid object whose tag is not listed below leaves the bullet flying on.
                if (other.gameObject.CompareTag("Enemy"))
                {
                    other.gameObject.GetComponent<ZombieController>().DecreaseHealth(_bulletDamage);
                    Destroy(gameObject);
                }
                else if (other.gameObject.CompareTag("Wall") || other.gameObject.CompareTag("EntryWall") || other.gameObject.CompareTag("Crate"))
                {
                    if (!other.GetComponent<Collider>().isTrigger)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    public void SetBulletDamage(float value)
    {
        _bulletDamage = value;
    }

    public float ReturnDamageValue()
    {
        return _bulletDamage;
    }
}
