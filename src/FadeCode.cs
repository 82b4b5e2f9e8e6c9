/*
 * Fades a black Image's alpha by one unit per second in a mode chosen by startFadeTransition, then
 * clears start. Mode 0 fades to black and loads sceneToLoad. Modes 1 and 2 fade from black. Mode 3
 * fades to black and quits. Start runs mode 2, so each scene opens by fading in from the Image's
 * current alpha.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeCode : MonoBehaviour
{
    private Image img;

    private bool start;

    private int fadeType;

    private int sceneToLoad;
    // Start is called before the first frame update
    void Start()
    {
        img = gameObject.GetComponent<Image>();

        startFadeTransition(2, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            if (fadeType == 0)
            {
                // Modes 0 and 1 use unscaled time, so they run while Time.timeScale is 0, as after
                // a win or game over. Modes 2 and 3 halt while time is paused.
                float alpha = img.color.a + Time.unscaledDeltaTime;

                img.color = new Color(0f, 0f, 0f, alpha);

                if (img.color.a >= 1f)
                {
                    start = false;
                    SceneManager.LoadScene(sceneToLoad);
                }
            }
            else if (fadeType==1)
            {
                float alpha = img.color.a - Time.unscaledDeltaTime;

                img.color = new Color(0f, 0f, 0f, alpha);

                if (img.color.a <= 0f)
                {
                    start = false;
                }
            }
            else if (fadeType == 2)
            {
                float alpha = img.color.a - Time.deltaTime;

                img.color = new Color(0f, 0f, 0f, alpha);

                if (img.color.a <= 0f)
                {
                    start = false;
                }
            }
            else if (fadeType == 3)
            {
                float alpha = img.color.a + Time.deltaTime;

                img.color = new Color(0f, 0f, 0f, alpha);

                if (img.color.a >= 1f)
                {
                    start = false;
                    Application.Quit();
                }
            }
        }
    }

    public void startFadeTransition(int type, int SceneToLoad)
    {
        start = true;
        fadeType = type;
        sceneToLoad = SceneToLoad;
    }

    public bool returnStartState()
    {
        return start;
    }
}
