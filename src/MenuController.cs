/*
 * Drives menu UI from the menuState string, which other code sets through changeMenuState. In
 * MAINMENU the cached buttons are made interactable every frame once the FadeImage alpha reaches
 * zero. In OPTIONS the fullscreen and sound toggles are found lazily, loaded once from
 * GlobalGameSettings, and then written back to the screen mode and settings each frame. The
 * SearchAndChange methods search by tag at call time instead of using the cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public string menuState;
    private Button[] allButtonsMainMenu;
    private Image fadeImg;
    private Toggle FullScreenToggle = null;
    private Toggle AudioToggle = null;
    private GameController _gameController;
    private bool setOnBeggining = false;


    void Start()
    {
        fadeImg = GameObject.Find("FadeImage").GetComponent<Image>();
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
        menuState = "MAINMENU";
        // Only objects tagged "Button" that are active at Start are cached, so buttons enabled
        // later are reached by SearchAndChangeButton, not interactableChange.
        GameObject[] allButtons = GameObject.FindGameObjectsWithTag("Button");
        allButtonsMainMenu = new Button[allButtons.Length];
        for(int i = 0; i < allButtonsMainMenu.Length; i ++)
        {
            allButtonsMainMenu[i] = allButtons[i].GetComponent<Button>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(menuState == "MAINMENU")
        {
            if(fadeImg.color.a <= 0)
            {
                interactableChange(true);
            }
        }
        else if(menuState == "OPTIONS")
        {
            // GameObject.Find sees only active objects and the toggles may not be shown yet, so
            // the lookup is retried each frame until both are found.
            if(FullScreenToggle == null || AudioToggle == null)
            {
                if(GameObject.Find("FullscreenToggle") != null)
                {
                    FullScreenToggle = GameObject.Find("FullscreenToggle").GetComponent<Toggle>();
                }
                if(GameObject.Find("SoundToggle") != null)
                {
                    AudioToggle = GameObject.Find("SoundToggle").GetComponent<Toggle>();
                }
                // The load from GlobalGameSettings happens once; after that the toggles are the
                // source and overwrite the settings instead.
                if(!setOnBeggining && FullScreenToggle != null && AudioToggle != null)
                {
                    FullScreenToggle.isOn = GlobalGameSettings.isFullScreenActive;
                    AudioToggle.isOn = GlobalGameSettings.isSoundActive;
                    setOnBeggining = true;
                    Debug.Log("PASSEI E SETEI OS BAGULHOS");
                }
            }
            
            if(FullScreenToggle != null)
            {
                Screen.fullScreen = FullScreenToggle.isOn;
                GlobalGameSettings.isFullScreenActive = FullScreenToggle.isOn;
            }
        }

        // Sits outside the state checks, so once the sound toggle has been found its value goes to
        // the GameController every frame in any menu state.
        if(AudioToggle != null)
        {
            _gameController.ChangeSoundsStatus(AudioToggle.isOn);
        }
    }

    public void changeMenuState(string valueToChangeTo)
    {
        menuState = valueToChangeTo;
    }

    public void interactableChange(bool valueToChangeTo)
    {
        for(int i = 0; i < allButtonsMainMenu.Length; i ++)
        {
            allButtonsMainMenu[i].interactable = valueToChangeTo;
        }
    }

    public void SearchAndChangeButton(bool ValueToChangeTo)
    {
        GameObject [] _allButtons = GameObject.FindGameObjectsWithTag("Button");
        Button [] _buttonCallings = new Button[_allButtons.Length];
        for(int i = 0; i < _buttonCallings.Length; i ++)
        {
            _buttonCallings[i] = _allButtons[i].GetComponent<Button>();
            _buttonCallings[i].interactable = ValueToChangeTo;
        }
    }
    
    public void SearchAndChangeToggleAndInputField(bool ValueToChangeTo)
    {
        GameObject[] _allToggles = GameObject.FindGameObjectsWithTag("Toggle");
        GameObject[] _allInputFields = GameObject.FindGameObjectsWithTag("InputField");

        Toggle[] _toggleCallings = new Toggle[_allToggles.Length];
        for(int i = 0; i < _allToggles.Length; i ++)
        {
            _toggleCallings[i] = _allToggles[i].GetComponent<Toggle>();
            _toggleCallings[i].interactable = ValueToChangeTo;
        }

        InputField[] _inputFieldCallings = new InputField[_allInputFields.Length];
        for(int i = 0; i < _allInputFields.Length; i ++)
        {
            _inputFieldCallings[i] = _allInputFields[i].GetComponent<InputField>();
            _inputFieldCallings[i].interactable = ValueToChangeTo;
        }
    }
}
