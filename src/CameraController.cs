/*
 * Keeps the camera trailing the player. Each frame it eases its x toward the player's x and its z
 * toward a point 16 units behind the player, and leaves its height alone. The player is found by
 * tag once in Start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private GameObject _playerGo;
    private void Start()
    {
        _playerGo = GameObject.FindGameObjectWithTag("Player");
    }
    private void Update()
    {
        float xGap = gameObject.transform.position.x - _playerGo.transform.position.x;

        if (xGap >= 0.5f || xGap <= 0.5f)
        {
            Vector3 playerPos = new Vector3(_playerGo.transform.position.x,
                gameObject.transform.position.y,
                gameObject.transform.position.z);


            // Covers 2% of the remaining x distance per frame, so catch-up speed depends on frame
            // rate.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, playerPos, 0.02f);
        }

        float zGap = _playerGo.transform.position.z - gameObject.transform.position.z;
        
        // E.g. the player is 20 units ahead: excess is 4, the target z is 4 further, and the
        // camera moves 0.12 this frame. A gap under 16 pulls the camera back the same way; exactly
        // 16 leaves z unchanged.
        if (zGap > 16f)
        {
            float excess = zGap - 16f;

            Vector3 cameraPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z + excess);

            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, cameraPosition, 0.03f);
        }
        else if (zGap < 16f)
        {
            float shortfall = 16f - zGap;

            Vector3 cameraPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - shortfall);

            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, cameraPosition, 0.03f);
        }
    }
}
