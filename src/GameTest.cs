/*
 * Provides a debug overlay: Init loads the "Test" prefab from Resources, keeps it across scene
 * loads and sets isTest. Each OnGUI pass draws a toggle and, while it is on, a draggable window.
 * The window lets the user jump between stages, edit currency and turret item amounts, change
 * Time.timeScale and wipe saved data. Edits are written back on the same GUI pass whenever the
 * typed text parses; text that does not parse leaves the stored value as it was.
 */
using UnityEngine;

public class GameTest : MonoBehaviour
{
    private static GameTest inst;

    public static bool isTest = false;

    public GUISkin skin;
    public Rect toggleRect = new Rect(10, 10, 150, 80);

    public Rect windowRect = new Rect(0f, 70f, 300f, 500f);
    bool _showWindow = false;

    string _stageStr;

    public static void Init()
    {
        // Each call creates a new instance and overwrites inst, so the overlay only exists after
        // Init has been called.
        inst = Instantiate(Resources.Load<GameTest>("Test"));
        DontDestroyOnLoad(inst.gameObject);
        isTest = true;
        
    }

    /// <summary>
    /// The toggle at toggleRect shows or hides the test window.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skin;
        _showWindow = GUI.Toggle(toggleRect, _showWindow, "Test");
        if (_showWindow)
        {
            // GUI.Window returns the rect after any drag, and storing it keeps the window where
            // the user left it.
            windowRect = GUI.Window(0, windowRect, StageModeWindow, "Test");
        }
    }

    void StageModeWindow(int id)
    {
        float x = 10f;
        float y = 50f;
        GUI.Label(new Rect(x, y, 50f, 30f), "关卡");
        x += 50f;
        _stageStr = GUI.TextField(new Rect(x, y, 100f, 30f), _stageStr);
        x += 110f;
        if (GUI.Button(new Rect(x, y, 80f, 30f), "确定"))
        {
            // Only an integer entry jumps; for example "12" calls GoStage(12), while text such as
            // "12a" does nothing.
            if (int.TryParse(_stageStr,out var stage))
            {
                StageModeController.inst.GoStage(stage);
            }
        }
        x += 90f;
        if (GUI.Button(new Rect(x, y, 80f, 30f), "上一关"))
        {
            StageModeController.inst.GoStage(UserDataManager.CurrentStage - 1);
            // Refreshes the stage field so it shows the stage the game is now on.
            _stageStr = UserDataManager.CurrentStage.ToString();
        }
        x += 90f;
        if (GUI.Button(new Rect(x, y, 80f, 30f), "下一关"))
        {
            StageModeController.inst.Victory();
            _stageStr = UserDataManager.CurrentStage.ToString();
        }

        x = 10f;
        y += 50f;
        GUI.Label(new Rect(x, y, 50f, 30f), "钻石");
        x += 50f;
        // The field is rebuilt from ItemManager.Gems on each pass, so clearing it fails to parse
        // and the old number reappears on the next pass.
        string value = GUI.TextField(new Rect(x, y, 100f, 30f), ItemManager.Gems.ToString());
        if (int.TryParse(value, out var gems)) ItemManager.Gems = gems;

        x += 110f;
        GUI.Label(new Rect(x, y, 50f, 30f), "元素");
        x += 50f;
        value = GUI.TextField(new Rect(x, y, 100f, 30f), ItemManager.Units.ToString());
        if (int.TryParse(value, out var units)) ItemManager.Units = units;

        x += 110f;
        GUI.Label(new Rect(x, y, 50f, 30f), "金币");
        x += 50f;
        value = GUI.TextField(new Rect(x, y, 100f, 30f), ItemManager.Coins.ToString());
        if (int.TryParse(value, out var coins)) ItemManager.Coins = coins;

        y += 40f;
        x = 10f;
        GUI.Label(new Rect(x, y, 50f, 30f), "碎片");
        x += 50f;
        value = GUI.TextField(new Rect(x, y, 100f, 30f), ItemManager.TechFragments.ToString());
        if (int.TryParse(value, out var techFragments)) ItemManager.TechFragments = techFragments;

        x += 110f;
        GUI.Label(new Rect(x, y, 50f, 30f), "精粹");
        x += 50f;
        value = GUI.TextField(new Rect(x, y, 100f, 30f), ItemManager.HeroFragments.ToString());
        if (int.TryParse(value, out var heroFragments)) ItemManager.HeroFragments = heroFragments;

        // Draws one row per turret type, labelled with the display name from TurretManager, then
        // one amount field per item, each 90 px further right.
        foreach (var kv in ItemManager.Instance.Turrets)
        {
            x = 10f;
            y += 40f;
            GUI.Label(new Rect(x, y, 100f, 30f), TurretManager.Instance.typeDatas.Find(t => t.type == kv.Key).displayName);
            foreach (var item in kv.Value)
            {
                x += 90f;
                value = GUI.TextField(new Rect(x, y, 80f, 30f), item.Amount.ToString());
                if (int.TryParse(value, out var amount)) item.Amount = amount;
            }
        }

        y += 80f;
        x = 10f;
        GUI.Label(new Rect(x, y, 90f, 30f), "游戏速度");
        x += 90f;
        value = GUI.TextField(new Rect(x, y, 90f, 30f), Time.timeScale.ToString());
        // Typing "2" sets the game to double speed on this pass.
        if (float.TryParse(value, out var speed)) Time.timeScale = speed;
        x += 100f;
        if (GUI.Button(new Rect(x, y, 150f, 30f), "加速"))
        {
            // Each click adds 0.1, so a time scale of 1 becomes 1.1.
            Time.timeScale += 0.1f;
        }

        y += 80f;
        x = 10f;
        if (GUI.Button(new Rect(x, y, 200f, 80f), "重置数据"))
        {
            // NotSave is set before the saved data is deleted and the application quits.
            UserDataManager.Inst.NotSave = true;
            SaveData.DeleteAllSaved();
            Application.Quit();
        }
        // Called last and with no rect, so the whole window can be dragged while the controls
        // above still receive their clicks.
        GUI.DragWindow();
    }
}
