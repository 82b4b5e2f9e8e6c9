using UnityEngine;

/// <summary>
/// Removes a spent casing after timeToDestroy seconds.
/// </summary>
public class CapsuleBehaviour : MonoBehaviour
{
    public float timeToDestroy;
    // Update is called once per frame
    void Update()
    {
        timeToDestroy -= Time.deltaTime;

        if (timeToDestroy <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
