/*
 * Persistent controller for menu settings, waves and end screens. In the menu scene it reads
 * zombie and wave counts from three input fields and toggles the BEGIN button; Start marks it
 * DontDestroyOnLoad, so those values survive the scene change. In scene 1, Update polls until both
 * result canvases exist, then hides them, finds the player and starts every Spawner.
 * _maxZombiesPerWave counts remaining spawns down through DecreaseZombieCount, and
 * ReturnCanSpawnState advances waves and shows the win canvas after the last one. A dead player
 * brings up the game-over canvas.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    private GameObject _gameOverCanvas;
    private GameObject _winCanvas;

    private Transform[] _canvasChilds;
    private GameObject[] _panelChilds;

    private PlayerController _player;

    /// <summary>
    /// Spawns still allowed in the current wave; lowered by DecreaseZombieCount and refilled when a
    /// wave ends.
    /// </summary>
    private int _maxZombiesPerWave;

    /// <summary>
    /// Wave-one count captured in LoadNewScene; restored on restart and used as the base for every
    /// later wave.
    /// </summary>
    private int _firstWaveZombies;

    private int _maxWaveNumber;

    private int _waveNumber = 1;

    private int _zombiesToAdd;

    private bool _changedLevel;

    /// <summary>
    /// Cleared to make WhenLoadingScene look up and hide the two canvases again.
    /// </summary>
    private bool locatedCanvas;

    /// <summary>
    /// Latches true once CheckForChangedScene has set up the level, so setup runs once per load;
    /// ReloadThisScene clears it.
    /// </summary>
    public bool errorCheck;

    private MenuController _menuController;

    /// <summary>
    /// Only blocks re-enabling BEGIN in the menu.
    /// </summary>
    private bool changingScenes;

    // Start is called before the first frame update
    void Start()
    {
        _menuController = GameObject.Find("Canvas").GetComponent<MenuController>();

        Time.timeScale = 1f;

        // Keeps this controller, and the values read in the menu, alive across scene loads until
        // LoadNewScene(0) destroys it.
        DontDestroyOnLoad(gameObject);

        // The static changed flag applies first-run defaults once per application run, so later
        // instances keep the player's choices.
        if (!GlobalGameSettings.changed)
        {
            GlobalGameSettings.isFullScreenActive = Screen.fullScreen;
            GlobalGameSettings.isSoundActive = true;
            GlobalGameSettings.changed = true;
        }

        ChangeSoundsStatus(GlobalGameSettings.isSoundActive);
    }

    // Update is called once per frame
    void Update()
    {

        // Runs every frame while the player is dead, re-enabling the canvas, stopping spawners and
        // pausing each time.
        if (_player != null && !_player.ReturnAliveState())
        {
            _gameOverCanvas.SetActive(true);

            DeactivateAllSpawners();

            GameObject panel = _gameOverCanvas.transform.GetChild(0).gameObject;
            // Passing true includes inactive children, so every element under the panel is
            // switched on, the panel itself included.
            _canvasChilds = panel.GetComponentsInChildren<Transform>(true);
            _panelChilds = new GameObject[_canvasChilds.Length];

            for (int i = 0; i < _canvasChilds.Length; i++)
            {
                _panelChilds[i] = _canvasChilds[i].transform.gameObject;

                _panelChilds[i].SetActive(true);
            }
           
            // Pausing halts scaled-time code, but FadeCode mode 0 uses unscaled time, so the
            // restart and menu fades still play.
            Time.timeScale = 0f;
        }

        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (_menuController.menuState == "SETTINGS")
            {
                GameObject waveField = GameObject.Find("InputField2");

                if (waveField != null && waveField.transform.childCount >= 3)
                {
                    // Child 2's text is read first and child 1's when it is empty. E.g. an
                    // untouched field whose child 1 shows "5" gives 5 and enables BEGIN, while a
                    // typed "1" disables it.
                    string waveText = GameObject.Find("InputField2").transform.GetChild(2).gameObject.GetComponent<Text>().text;
                    if (waveText == "")
                    {
                        waveText = GameObject.Find("InputField2").transform.GetChild(1).gameObject.GetComponent<Text>().text;
                    }

                    // Text that is not a number counts as 0, which disables BEGIN.
                    int.TryParse(waveText, out int waveCount);

                    MapSelection mapSelection = GameObject.Find("MapSelection").GetComponent<MapSelection>();

                    // At least two waves are needed to start.
                    if (waveCount <= 1)
                    {
                        mapSelection.changeBeginButtonInteractable(false);
                    }
                    else if (!changingScenes)
                    {
                        mapSelection.changeBeginButtonInteractable(true);
                    }
                }
            }
        }
        else if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            CheckForChangedScene();
            // Reapplied every frame so AudioSources that appear after the load also follow the
            // setting.
            ChangeSoundsStatus(GlobalGameSettings.isSoundActive);
        }
    }

    /// <summary>
    /// Defaults are read first, so any empty field keeps its default value.
    /// </summary>
    public void UpdateValues()
    {
        // Int32.Parse throws on text that is not a whole number, here and in the parses below.
        searchForDefaultValues();

        //Zombies per Wave
        string input = GameObject.Find("InputField").transform.GetChild(2).gameObject.GetComponent<Text>().text;

        if (input != "")
        {
            _maxZombiesPerWave = Int32.Parse(input);
        }

        //Max Wave
        string input2 = GameObject.Find("InputField2").transform.GetChild(2).gameObject.GetComponent<Text>().text;

        if (input2 != "")
        {
            _maxWaveNumber = Int32.Parse(input2);
        }

        //Zombies to add per Wave
        if (GameObject.Find("InputField3").GetComponent<InputField>().IsInteractable())
        {
            string input3 = GameObject.Find("InputField3").transform.GetChild(2).gameObject.GetComponent<Text>().text;

            if (input3 != "")
            {
                _zombiesToAdd = Int32.Parse(input3);
            }
        }
        else
        {
            _zombiesToAdd = 0;
        }
    }

    /// <summary>
    /// Resets to wave one with the count saved in LoadNewScene and fades to black before reloading
    /// the same scene. Clearing errorCheck lets CheckForChangedScene set up the reloaded level.
    /// </summary>
    public void ReloadThisScene()
    {
        _changedLevel = true;
        locatedCanvas = false;
        errorCheck = false;
        int sceneIndex = SceneManager.GetActiveScene().buildIndex;

        _maxZombiesPerWave = _firstWaveZombies;

        _waveNumber = 1;

        GameObject fadeImage = GameObject.Find("FadeImage");

        fadeImage.GetComponent<FadeCode>().startFadeTransition(0, sceneIndex);
    }

    public void LoadNewScene(int sceneIndex)
    {
        // Captures the menu value before spawning lowers it, so restarts and later waves start
        // from it.
        _firstWaveZombies = _maxZombiesPerWave;

        _changedLevel = true;

        // Undoes a pause left by a win or game over before the fade starts.
        Time.timeScale = 1f;

        GameObject fadeImage = GameObject.Find("FadeImage");

        fadeImage.GetComponent<FadeCode>().startFadeTransition(0, sceneIndex);

        if (sceneIndex == 0)
        {
            // Scene 0 loads once the fade ends; destroying now keeps this persistent copy from
            // being carried into the menu.
            Destroy(gameObject);

            Debug.Log("WAS ABOUT TO DESTROY");
        }
        else
        {
            if (!fadeImage.GetComponent<FadeCode>().returnStartState())
            {
                fadeImage = GameObject.Find("FadeImage");

                fadeImage.GetComponent<FadeCode>().startFadeTransition(1, sceneIndex);
            }
        }
    }

    /// <summary>
    /// Returns true while spawns remain in the current wave. Once none remain and no Enemy-tagged
    /// object is left, it ends the wave. E.g. with first 10, add 5 and max 3: wave 1 spawns 10,
    /// waves 2 and 3 each get 15 because the refill is first plus add, and clearing wave 3 shows
    /// the win canvas.
    /// </summary>
    public bool ReturnCanSpawnState()
    {
        bool canSpawn = false;

        if (_waveNumber <= _maxWaveNumber)
        {
            GameObject[] zombies = GameObject.FindGameObjectsWithTag("Enemy");

            //If the number of times that the zombie needs to spawn is not negative, it can spawn
            if (_maxZombiesPerWave > 0)
            {
                canSpawn = true;
            }
            //If the number of zombies is negative and there are no zombies alive, the player wins that wave
            else if (_maxZombiesPerWave <= 0 && zombies.Length == 0)
            {
                //If the player won all the waves
                if (_waveNumber == _maxWaveNumber)
                {
                    _winCanvas.SetActive(true);

                    DeactivateAllSpawners();

                    GameObject panel = _winCanvas.transform.GetChild(0).gameObject;
                    _canvasChilds = panel.GetComponentsInChildren<Transform>(true);
                    _panelChilds = new GameObject[_canvasChilds.Length];

                    for (int i = 0; i < _canvasChilds.Length; i++)
                    {
                        _panelChilds[i] = _canvasChilds[i].transform.gameObject;

                        _panelChilds[i].SetActive(true);
                    }

                    Time.timeScale = 0f;
                }
                //If the player still has waves to go
                else
                {
                    _maxZombiesPerWave = _firstWaveZombies + _zombiesToAdd;
                    _waveNumber++;
                    Debug.Log("WAVE: " + _waveNumber);
                    SetWaveNumberText();
                }
            }
        }
        return canSpawn;
    }
    private void SetWaveNumberText()
    {
        GameObject waveNumberText = GameObject.Find("WaveNumberText");

        waveNumberText.GetComponent<Text>().text = _waveNumber.ToString();
    }

    /// <summary>
    /// Level setup reached through CheckForChangedScene; does nothing unless _changedLevel is set
    /// and the active scene is not the menu.
    /// </summary>
    private void WhenLoadingScene()
    {
        if (_changedLevel)
        {
            if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                // The mode 2 fade-in below runs on scaled time, so a pause left from a game over
                // would freeze it.
                Time.timeScale = 1f;

                GameObject fadeImage = GameObject.Find("FadeImage");

                fadeImage.GetComponent<FadeCode>().startFadeTransition(2, 0);

                if (!locatedCanvas)
                {
                    // GameObject.Find only returns active objects, so the canvases are located
                    // before being hidden; showing them later goes through these references.
                    _gameOverCanvas = GameObject.Find("GameOverCanvas");
                    _winCanvas = GameObject.Find("WinCanvas");
                    locatedCanvas = true;
                    Debug.Log("PASSEI E ENCONTREI OS CANVAS");

                    if (_winCanvas != null)
                    {
                        _winCanvas.SetActive(false);
                    }

                    if (_gameOverCanvas != null)
                    {
                        _gameOverCanvas.SetActive(false);
                    }
                }

                // Throws if no Player-tagged object exists.
                _player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
                GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");

                foreach (GameObject spawner in spawners)
                {
                    spawner.GetComponent<SpawnerController>().ActivateSpawn();
                }
                SetWaveNumberText();
                _changedLevel = false;
            }
        }
    }

    /// <summary>
    /// Reads child 1 of each field as its default and parses it with Int32.Parse, which throws on
    /// non-numeric text.
    /// </summary>
    private void searchForDefaultValues()
    {
        //Zombies per Wave
        string input = GameObject.Find("InputField").transform.GetChild(1).gameObject.GetComponent<Text>().text;
        _maxZombiesPerWave = Int32.Parse(input);

        //Max Wave
        string input2 = GameObject.Find("InputField2").transform.GetChild(1).gameObject.GetComponent<Text>().text;
        _maxWaveNumber = Int32.Parse(input2);

        //Zombies to add
        string input3 = GameObject.Find("InputField3").transform.GetChild(1).gameObject.GetComponent<Text>().text;
        _zombiesToAdd = Int32.Parse(input3);
    }

    /// <summary>
    /// Mode 3 fades to black, then FadeCode calls Application.Quit.
    /// </summary>
    public void QuitApplication()
    {
        GameObject fadeImage = GameObject.Find("FadeImage");

        fadeImage.GetComponent<FadeCode>().startFadeTransition(3, 0);
    }
    /// <summary>
    /// Can go below zero; ReturnCanSpawnState treats any value up to 0 as an exhausted wave.
    /// </summary>
    public void DecreaseZombieCount()
    {
        _maxZombiesPerWave--;
    }

    /// <summary>
    /// True from wave 2 on.
    /// </summary>
    public bool ReturnHealthModifierState()
    {
        bool modifier = false;

        if (_waveNumber > 1)
        {
            modifier = true;
        }

        return modifier;
    }

    /// <summary>
    /// Polled each frame in scene 1 until both canvases can be found, so setup waits for the
    /// level's objects to exist, then runs WhenLoadingScene once.
    /// </summary>
    private void CheckForChangedScene()
    {
        if (!errorCheck)
        {
            _gameOverCanvas = GameObject.Find("GameOverCanvas");

            Debug.Log(_gameOverCanvas);

            _winCanvas = GameObject.Find("WinCanvas");

            Debug.Log(_winCanvas);

            if (_winCanvas != null && _gameOverCanvas != null)
            {
                _changedLevel = true;
                locatedCanvas = false;

                WhenLoadingScene();

                errorCheck = true;
            }
        }
    }

    public int ReturnWaveNumber()
    {
        return _waveNumber;
    }

    private void DeactivateAllSpawners()
    {
        GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");

        foreach (GameObject spawner in spawners)
        {
            spawner.GetComponent<SpawnerController>().DeActivateSpawn();
        }
    }

    public void ChangeSoundsStatus(bool toChange)
    {
        GlobalGameSettings.isSoundActive = toChange;

        // FindObjectsOfType returns only active sources, so ones enabled later keep their mute
        // state until the next call.
        var audios = UnityEngine.Object.FindObjectsOfType<AudioSource>();

        for (int i = 0; i < audios.Length; i++)
        {
            audios[i].mute = !toChange;
        }
    }

    public void setUpChangingScenesBool(bool toChange)
    {
        changingScenes = toChange;
    }

    public bool returnChangingScenesBool()
    {
        return changingScenes;
    }
}
