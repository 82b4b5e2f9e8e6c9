/*
 * Spawns zombies on a timer while activated and while the GameController permits spawning.
 * timeToSpawnAnother is the live countdown and _spawnInterval the inspector value captured in
 * Start; whenever spawning is not permitted the countdown is refilled, so it restarts from full.
 * Each zombie appears 15 units along x and 20 along z from the spawner, is strengthened by wave,
 * and lowers the GameController's zombie count.
 */
using UnityEngine;
using UnityEngine.AI;

public class SpawnerController : MonoBehaviour
{
    private bool _active;
    private float _spawnInterval;
    public int healthModifierPerWave = 10;
    public int speedModifierPerWave = 2;
    public GameObject zombiePrefab;
    public float timeToSpawnAnother = default; 
 
    private GameController _gc;
    
    // Start is called before the first frame update
    void Start()
    {
        _spawnInterval = timeToSpawnAnother;
        _gc = GameObject.Find("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(_active)
        {
            if(timeToSpawnAnother > 0 && canISpawn())
            {
                timeToSpawnAnother -= Time.deltaTime;
            }
            else
            {
                timeToSpawnAnother = _spawnInterval;
            }

            // The countdown can cross zero in the decrement above and spawn in that same frame.
            if(timeToSpawnAnother <= 0 && canISpawn())
            {
                Vector3 _savedPos = new Vector3(gameObject.transform.position.x + 15, gameObject.transform.position.y, gameObject.transform.position.z + 20);
                GameObject _zombieInst = Instantiate(zombiePrefab, _savedPos, Quaternion.identity);
                
                

                if(_gc.ReturnHealthModifierState())
                {
                    // Wave 1 adds nothing; on wave 3 with the defaults a zombie gains 10 * 2 = 20
                    // health and ModifySpeed receives 2 * 2 = 4.
                    int _wavesPastFirst = _gc.ReturnWaveNumber() - 1;
                    int _healthValue = healthModifierPerWave * _wavesPastFirst;
                    _zombieInst.GetComponent<ZombieController>().health += _healthValue;
                    int _speedInt = speedModifierPerWave * _wavesPastFirst;
                    _zombieInst.GetComponent<ZombieController>().ModifySpeed(_speedInt);
                }

                timeToSpawnAnother = _spawnInterval;
                _gc.DecreaseZombieCount();
                
            }
        }
    }

    public void ActivateSpawn()
    {
        timeToSpawnAnother = _spawnInterval;
        _active = true;
    }

    public void DeActivateSpawn()
    {
        _active = false;
    }

    private bool canISpawn()
    {
        return GameObject.Find("GameController").GetComponent<GameController>().ReturnCanSpawnState();
    }
}
