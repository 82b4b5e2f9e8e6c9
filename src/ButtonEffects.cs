/*
 * Adds hover and click feedback to a UI button. Entering scales it up by 1.05 and plays onSelect,
 * and leaving or clicking divides that scale back out. Clicking plays onClick on the object's own
 * AudioSource after silencing every AudioSource found. Update waits for that source to go quiet
 * before acting on the click, so the click sound is heard first. A normal button then swaps
 * menuChangeGO1 for menuChangeGO2 if ChangeMenuState(true) was called, while an InGameButton makes
 * every object tagged "Button" non-interactable. The object named BEGIN asks the MapSelection and
 * GameController objects whether it may fire.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonEffects : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, ISelectHandler
{
    private Button _thisButton;
    public bool InGameButton = false;
    /// <summary>
    /// Set by any click on a non-BEGIN button and never cleared, so once the clip ends the in-game
    /// disabling repeats every frame.
    /// </summary>
    private bool inGameButtonClicked = false;
    public AudioClip onSelect;
    public AudioClip onClick;
    public GameObject menuChangeGO1;
    public GameObject menuChangeGO2;
    private AudioSource _thisAudioSource;
    private bool changeMenuState;
    /// <summary>
    /// Stays true after a click until a menu swap consumes it, so a later ChangeMenuState(true)
    /// still swaps as soon as the source is silent.
    /// </summary>
    private bool afterClick;
    /// <summary>
    /// Only Start sets this true, so the BEGIN button plays its click and sets afterClick at most
    /// once per object lifetime.
    /// </summary>
    private bool canPlay;

    void Start()
    {
        _thisButton = gameObject.GetComponent<Button>();
        _thisAudioSource = gameObject.GetComponent<AudioSource>();
        canPlay = true;
    }

    void Update()
    {
        if(changeMenuState && afterClick)
        {
            if(!_thisAudioSource.isPlaying)
            {
                menuChangeGO1.SetActive(false);
                menuChangeGO2.SetActive(true);
                StopAllSounds();
                changeMenuState = false;
                afterClick = false;
            }
        }

        if(InGameButton && inGameButtonClicked)
        {
            if(!_thisAudioSource.isPlaying)
            {
                GameObject[] allButtons = GameObject.FindGameObjectsWithTag("Button");
                foreach(var _button in allButtons)
                {
                    _button.GetComponent<Button>().interactable = false;
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(_thisButton.interactable && gameObject.activeSelf)
        {
            gameObject.transform.localScale *= 1.05f;
            // The hover sound is skipped once a menu change is pending, which keeps it from
            // cutting off the click clip that Update is waiting on.
            if(!changeMenuState)
            {
                PlayAudioSource(onSelect);
            }
            
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A click has already removed the enlargement, so only a scale above 1 is divided.
        if(_thisButton.interactable && gameObject.activeSelf && gameObject.transform.localScale.x > 1)
        {
            gameObject.transform.localScale /= 1.05f;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(gameObject.name != "BEGIN")
        {
            if(_thisButton.interactable && gameObject.activeSelf)
            {
                // The sources stopped here include this object's own, and PlayAudioSource then
                // starts onClick fresh, so isPlaying in Update follows the click clip.
                StopAllSounds();
                if(gameObject.transform.localScale.x > 1)
                {
                    gameObject.transform.localScale /= 1.05f;
                }
                PlayAudioSource(onClick);
                afterClick = true;
                inGameButtonClicked = true;
            }
        }
        else
        {
            MapSelection _ms = GameObject.Find("MapSelection").GetComponent<MapSelection>();
            GameController _gc = GameObject.Find("GameController").GetComponent<GameController>();
            // BEGIN skips its own interactable check and fires when the map screen reports its
            // BEGIN button interactable or the GameController reports a scene change under way.
            if(gameObject.activeSelf && (_ms.returnBeginButtonInteractableState() || _gc.returnChangingScenesBool()))
            {
                if(canPlay)
                {
                    StopAllSounds();
                    if(gameObject.transform.localScale.x > 1)
                    {
                        gameObject.transform.localScale /= 1.05f;
                    }
                    PlayAudioSource(onClick);
                    afterClick = true;
                    canPlay = false;
                }
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if(_thisButton.interactable && gameObject.activeSelf)
        {
            Debug.Log("ButtonInteraction04");
        }
    }

    public void ChangeMenuState(bool toChange)
    {
        changeMenuState = toChange;
    }

    private void PlayAudioSource(AudioClip toPlay)
    {
        // Every isPlaying check in Update reads this one source, so changing the clip replaces
        // whatever it was playing.
        if(_thisAudioSource.isPlaying)
        {
            _thisAudioSource.Stop();
        }
        _thisAudioSource.clip = toPlay;
        _thisAudioSource.Play();
    }

    private void StopAllSounds()
    {
        AudioSource[] _audioSources = FindObjectsOfType<AudioSource>();
        for(int i = 0; i < _audioSources.Length; i ++)
        {
            if(_audioSources[i].gameObject.GetComponent<AudioSource>())
            {
                _audioSources[i].gameObject.GetComponent<AudioSource>().Stop();
            }
        }
    }
}
