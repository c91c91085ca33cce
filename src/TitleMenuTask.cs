/*
 * Runs the title menu: it applies saved volumes, fades in and wires the four buttons. Scenario and
 * Config fade to black and load their scenes, Online instantiates the network manager prefab in
 * this scene, and Exit quits. Each button first plays the decide sound when a SoundManager is
 * present.
 */
using UnityEngine;
using System.Collections;

public class TitleMenuTask : MonoBehaviour
{
    public UIButton scenarioButton;
    public UIButton onlineButton;
    public UIButton configButton;
    public UIButton exitButton;

    public GameObject networkManager;

    public bool isAbleAnimaton = false;

    public GUIText version;

    private SoundManager soundManager;
    private bool isBusy = false;
    private float fadeTime  = 0.5f;

    void Start()
    {
        this.version.text = "v0.1.3b";

        // The sound manager is optional, and volumes are applied only when one is found.
        this.soundManager = FindObjectOfType(typeof(SoundManager)) as SoundManager;
        if (this.soundManager != null)
        {
            this.soundManager.volumeBGM = SaveData.GetVolumeBGM();
            this.soundManager.volumeSE = SaveData.GetVolumeSE();
        }

        FadeManager.Fade(Color.clear, this.fadeTime);

        this.scenarioButton.AddValueChangedDelegate(OnScenarioButton);
        this.onlineButton.AddValueChangedDelegate(OnOnlineButton);
        this.configButton.AddValueChangedDelegate(OnConfigButton);
        this.exitButton.AddValueChangedDelegate(OnExitButton);
    }

    void OnScenarioButton(IUIObject obj)
    {
        print("ScenarioButton is pushed");
        if (this.soundManager)
        {
            this.soundManager.DecideSE();
        }
        this.StartCoroutine(this.GoNextScene("ChapterSelect", this.fadeTime));
    }

    void OnOnlineButton(IUIObject obj)
    {
        print("OnlineButton is pushed");
        if (this.soundManager)
        {
            this.soundManager.DecideSE();
        }
        // Each press creates a new network manager instance; no scene change happens here.
        Instantiate(this.networkManager);
    }

    void OnConfigButton(IUIObject obj)
    {
        print("ConfigButton is pushed");
        if (this.soundManager)
        {
            this.soundManager.DecideSE();
        }
        this.StartCoroutine(this.GoNextScene("ConfigMenu", this.fadeTime));
    }

    void OnExitButton(IUIObject obj)
    {
        print("ExitButton is pushed");
        if (this.soundManager)
        {
            this.soundManager.DecideSE();
        }
        Application.Quit();
    }


    /// <summary>
    /// isBusy drops further scene requests while a fade is running, so repeated clicks start only
    /// one transition.
    /// </summary>
    IEnumerator GoNextScene( string scene, float fadeoutTime )
    {
        if (!isBusy)
        {
            isBusy = true;
            FadeManager.Fade(Color.black, fadeoutTime);

            yield return new WaitForSeconds(fadeoutTime);
            Application.LoadLevel(scene);

            isBusy = false;
        }
    }
}
