/*
 * Cycles through maps on a selection screen, with _selectedIndex indexing the parallel arrays
 * mapScreenshot, mapNames and canAcessMap, so the latter two need at least as many entries as
 * mapScreenshot. Update redraws the image and name every frame and shows NotAvailableSet for a
 * locked map.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSelection : MonoBehaviour
{
    public Sprite[] mapScreenshot;
    public string[] mapNames;
    public bool[] canAcessMap;
    private Image _mapImage;
    private Text _mapName;
    private int _selectedIndex;
    private int _mapCount;
    private Button _beginButton;
    private GameObject _unavailableMap;
    private bool canChangeBeginState;

    // Start is called before the first frame update
    void Start()
    {
        _mapImage = GameObject.Find("MapImage").GetComponent<Image>();
        _mapName = GameObject.Find("MapNameText").GetComponent<Text>();
        _beginButton = GameObject.Find("BEGIN").GetComponent<Button>();
        _unavailableMap = GameObject.Find("NotAvailableSet");
        _unavailableMap.SetActive(false);
        _mapCount = mapScreenshot.Length;
    }

    // Update is called once per frame
    void Update()
    {
        _mapImage.sprite = mapScreenshot[_selectedIndex];
        _mapName.text = mapNames[_selectedIndex];
        if(!canAcessMap[_selectedIndex])
        {
            // A locked map forces BEGIN off, but an unlocked one does not turn it back on; that
            // only happens through changeBeginButtonInteractable.
            _beginButton.interactable = false;
            _unavailableMap.SetActive(true);
        }
        else
        {
            _unavailableMap.SetActive(false);
        }
    }

    public void LoadNewMap()
    {
        MenuController _mc = GameObject.Find("Canvas").GetComponent<MenuController>();
        
        _mc.SearchAndChangeButton(false);
        _mc.SearchAndChangeToggleAndInputField(false);
        // Scene numbers run one above map indices, so map 0 loads scene 1.
        GameObject.Find("GameController").GetComponent<GameController>().LoadNewScene(_selectedIndex + 1);
    }

    public bool returnBeginButtonInteractableState()
    {
        return _beginButton.interactable;
    }

    /// <summary>
    /// Wraps at both ends: with three maps, adding from index 2 gives 0 and subtracting from 0
    /// gives 2.
    /// </summary>
    public void ChangeIndex(bool add)
    {
        if(add)
        {
            if(_selectedIndex < _mapCount - 1)
            {
                _selectedIndex += 1;
            }
            else
            {
                _selectedIndex = 0;
            }
        }
        else
        {
            if(_selectedIndex > 0)
            {
                _selectedIndex -= 1; 
            }
            else
            {
                _selectedIndex = _mapCount - 1;
            }
        }
        Debug.Log("MAPINDEX: " + _selectedIndex);
    }

    public void changeBeginButtonInteractable(bool toChange)
    {
        // Requests to change BEGIN are ignored while the selected map is locked, which keeps the
        // Update lockout in force.
        if(canAcessMap[_selectedIndex])
        {
            _beginButton.interactable = toChange;
        }
    }
}
