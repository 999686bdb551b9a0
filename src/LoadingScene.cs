/*
 * Runs a loading scene that loads the target scene asynchronously and holds back its activation.
 * The scene activates only once the displayed progress reaches 100 and any story sequence has
 * finished. Load stores the target scene and mode in static fields before it switches to the
 * "Loading" scene, so they must be set before that scene's Start runs. In stage mode, Start picks
 * the story whose chapter range covers the current chapter and plays it once, saving the shown
 * flag in the user's stage data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;
using System;

public class LoadingScene : MonoBehaviour {

    private static string goScene;
    public static GameMode gameMode;

    AsyncOperation _async = null;
    int _nowProcess = 0;
    bool _storyOver = false;
    public GameObject loadingPanel;

    public List<GameStory> stories = new List<GameStory>();

    public static void Load(string scene, GameMode mode = GameMode.STAGE)
    {
        goScene = scene;
        gameMode = mode;
        SceneManager.LoadScene("Loading");
    }
    public static void LoadStage(UIController.PanelType panel = UIController.PanelType.Main)
    {
        UIController.startPanel = panel;
        // Loads the current chapter's map; the chosen panel stays in UIController.startPanel for
        // the loaded scene to read.
        Load(StageManager.GetCurrentChapter().map);
    }
    public static void LoadPVE()
    {
        Load("Map Pvp",GameMode.PVE);
    }
    // Use this for initialization
    void Start () {
        StartCoroutine(LoadScene());
        if (gameMode == GameMode.STAGE)
        {
            Chapter chapter = StageManager.GetCurrentChapter();
            UserDataManager.GameData.stage.GetSceneData(chapter.map).isOpen = true;

            // Both range ends are inclusive; when ranges overlap, the first matching story in list
            // order wins.
            GameStory story = stories.Find(x => x.cptFrom <= chapter.id && chapter.id <= x.cptTo);
            if (story != null && !story.IsDisplayed)
            {
                _storyOver = false;
                story.IsDisplayed = true;
                story.panel.SetActive(true);
                loadingPanel.SetActive(false);
                // Makes every image fully transparent so the routine can fade each one in from
                // zero.
                foreach (Image image in story.images)
                {
                    Color color = image.color;
                    color.a = 0;
                    image.color = color;
                }

                StartCoroutine(DoStoryRoutine(story.images));
            }
            else
            {
                loadingPanel.SetActive(true);
                _storyOver = true;
            }
        }
        else
        {
            loadingPanel.SetActive(true);
            _storyOver = true;
        }
	}
    IEnumerator LoadScene()
    {
        _async = SceneManager.LoadSceneAsync(goScene);
        _async.allowSceneActivation = false;
        yield return _async;
    }

    /// <summary>
    /// Waits half a second, then fades each image in over one second and holds two seconds per
    /// image; for example, three images take 6.5 seconds before the story counts as over.
    /// </summary>
    IEnumerator DoStoryRoutine(List<Image> list)
    {
        yield return new WaitForSeconds(0.5f);

        foreach (var image in list)
        {
            image.DOFade(1, 1f);
            yield return new WaitForSeconds(2f);
        }

        _storyOver = true;

        
        yield return 0;
    }

    // Update is called once per frame
    void Update () {
        if (_async == null) return;

        uint progress;
        // Unity reports async progress only up to 0.9 while activation is disallowed, so 0.9 or
        // more is treated as done. For example, 0.45 gives a target of 45, and the shown value
        // climbs by one per frame toward it.
        if (_async.progress < 0.9f)
        {
            progress = (uint)(_async.progress * 100);
        }
        else
        {
            progress = 100;
        }
        if (_nowProcess < progress)
        {
            _nowProcess++;
        }
        // Both conditions are needed, because activating earlier would cut off the story or the
        // progress animation.
        if (_nowProcess == 100 && _storyOver)
        {
            _async.allowSceneActivation = true;
        }
	}
}

[Serializable]
public class GameStory
{
    public int id;
    public int cptFrom;
    public int cptTo;

    public GameObject panel;
    /// <summary>
    /// Reads and writes through Data, so the flag lives in the saved stage data and not in this
    /// serialized object.
    /// </summary>
    public bool IsDisplayed
    {
        get
        {
            return Data.isDisplayed;
        }
        set
        {
            Data.isDisplayed = value;
        }
    }
    /// <summary>
    /// Searches the saved records by id on every access and adds a new one when none exists, so the
    /// first read already creates a stored entry.
    /// </summary>
    private UStoryData Data
    {
        get
        {
            UStoryData data = UserDataManager.GameData.stage.storyDatas.Find(x => x.id == id);
            if (data == null)
            {
                data = new UStoryData();
                data.id = id;
                UserDataManager.GameData.stage.storyDatas.Add(data);
            }
            return data;
        }
    }
    public List<Image> images = new List<Image>();

}
