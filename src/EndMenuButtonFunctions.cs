/*
 * Button handlers for the end screen that forward to the persistent GameController, found by
 * object name in Start: restart reloads the current scene, and back-to-menu loads scene 0.
 */
using UnityEngine;

public class EndMenuButtonFunctions : MonoBehaviour
{
    private GameController _gameController;

    void Start()
    {
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }
    public void RestartScene()
    {
        Debug.Log(_gameController);
        _gameController.ReloadThisScene();
    }

    public void BackToMenu()
    {
        Debug.Log(_gameController);
        _gameController.LoadNewScene(0);
    }
}
