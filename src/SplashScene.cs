/*
 * Boots the game. After setting the frame rate and sleep behaviour it waits one second, makes sure
 * the persistent game-data object exists and initializes the dialog and item managers. It then
 * loads the login scene or the main stage, and finally requests a rewarded video load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public GameObject gameData;
    public bool login;
    public bool test;

    private int scaleWidth;
    private int scaleHeight;
    
    void Start()
    {
        StartCoroutine(DoLoadRoutine());
    }

    private IEnumerator DoLoadRoutine()
    {
        SetDesignContentScale();
        yield return new WaitForSeconds(1.0f);
        
        var game = gameData;
        // Uses the inspector reference when it is set and otherwise instantiates the prefab from
        // Resources; DontDestroyOnLoad keeps it alive across the scene change that follows.
        if (game == null)
        {
            game = Instantiate(Resources.Load("Data/Game Data"), Vector3.zero, Quaternion.identity) as GameObject;	
        }
        DontDestroyOnLoad(game);
        
        // The managers are initialized before any scene load is requested, so they are set up
        // before the next scene starts.
        DialogManager.Inst.Init();
        ItemManager.Instance.Init();

        if (test)
        {
            GameTest.Init();
        }

        if (login)
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            LoadingScene.LoadStage(UIController.PanelType.Main);
        }
        
        AdManager.GetInstance().LoadVideo();
    }

    void GoLoading()
    {
        var game = gameData;
        if (game == null)
        {
            game = Instantiate(Resources.Load("Data/Game Data"), Vector3.zero, Quaternion.identity) as GameObject;	
        }
        DontDestroyOnLoad(game);

        if (test)
        {
            GameTest.Init();
        }

        SceneManager.LoadScene(login?"Login":"Loading");
        AdManager.GetInstance().LoadVideo();
    }

    public void SetDesignContentScale()
    {
        // The HighFps setting picks 60 or 20 frames per second, and the screen is kept from
        // dimming while the game runs.
        Application.targetFrameRate = UserDataManager.HighFps ? 60 : 20;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        var width = Screen.width;
        var height = Screen.height;

        const int designW = 720;
        const int designH = 1280;

        if (width > designW)
        {
        }
    }
}
