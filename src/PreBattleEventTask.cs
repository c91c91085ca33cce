/*
 * Runs the sequence before a battle: it fades in, shows the selected chapter's title, then loads
 * the pre-battle event and moves to the Matching scene when that ends. Start chains the two
 * coroutines so the title has fully faded out before the event loads. The event comes from the
 * test set when it is enabled, otherwise from BattleConfig.
 */
using UnityEngine;
using System.Collections;


public class PreBattleEventTask : MonoBehaviour
{
    public bool         isAbleAnimaton      = false;
    public SpriteText   titleText;
    public float        displayChapterTime  = 3.0f;

    public BattleConfigTestSet testSet = new BattleConfigTestSet();

    private bool    isBusy      = false;
    private float   fadeTime    = 0.5f;

    IEnumerator Start()
    {
        FadeManager.Fade(Color.clear, this.fadeTime);

        this.testSet.Setup();

        yield return StartCoroutine(this.DisplayChapterName());
        yield return StartCoroutine(this.LoadEvent());
    }

    IEnumerator DisplayChapterName()
    {
        BattleConfig bc = BattleConfig.Instance;

        // With no ScenarioData object or no matching chapter, the title shows "(unknown)".
        ScenarioData sd = FindObjectOfType(typeof(ScenarioData)) as ScenarioData;
        ChapterData chapterData = null;
        if (sd != null)
        {
            chapterData = sd.GetChapter(bc.SelectedScenario, bc.SelectedChapter);
        }

        yield return new WaitForSeconds(fadeTime);

        // The logged label numbers scenario and chapter from one, so scenario 0, chapter 2 gives
        // "1-3: title". Only the bare title is displayed.
        string title = string.Format("{0}-{1}: {2}", bc.SelectedScenario + 1, bc.SelectedChapter + 1, 
                                                     chapterData != null ? chapterData.title : "(unknown)");
        print("begin displaying chapter:" + title);

        titleText.Text = chapterData != null ? chapterData.title : "(unknown)";
        // The title fades in over 0.5 s, stays for displayChapterTime, then fades out over
        // fadeTime.
        iTween.ColorFrom(titleText.gameObject, Color.clear, 0.5f);

        yield return new WaitForSeconds(displayChapterTime);

        print("end displaying chapter");

        iTween.ColorTo(titleText.gameObject, Color.clear, 0.5f);
        yield return new WaitForSeconds(fadeTime);

        yield return null;
    }

    IEnumerator LoadEvent()
    {
        BattleConfig bc = BattleConfig.Instance;

        // The test ids are built first and replaced by the configured event unless testSet.enable
        // is set.
        EventID eventId = new EventID(testSet.scenario, testSet.chapter, 0, testSet.index);
        if (!testSet.enable)
        {
            eventId = bc.GetPreBattleEvent();
        }

        // DisplayWhenEventFinished is passed to EventDirector as the completion callback.
        yield return EventDirector.LoadLevel(eventId,
                                             bc.GetBothTeamMembers(),
                                             this.DisplayWhenEventFinished);
    }

    private void DisplayWhenEventFinished()
    {
        this.StartCoroutine(this.GoNextScene("Matching", this.fadeTime));
    }

    IEnumerator GoNextScene( string scene, float fadeoutTime )
    {
        // isBusy ignores repeated requests while a fade-out is running.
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
