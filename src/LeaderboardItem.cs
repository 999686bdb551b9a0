/*
 * Fills one leaderboard row from a rank and a URankData entry, and keeps the player's own name
 * current while the row is enabled. Init picks the medal image or the numeric rank, and a
 * background by rank and by whether the row is the player's. OnRename rewrites the name only on
 * the player's row.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour
{
    public Image bg;
    public Sprite[] bgSprites;
    public Image rankImage;
    public Sprite[] rankSprites;

    public Text rankText;
    public Text nameText;
    public Text stageText;

    private URankData _data;
    private Sprite _rowSprite;

    private void Awake()
    {
        // The row's own background, shown for rivals below rank 3.
        _rowSprite = bg.sprite;
    }
    
    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means disabled rows get no rename
        // calls.
        UserDataManager.RenameEvent += OnRename;
    }

    private void OnDisable()
    {
        UserDataManager.RenameEvent -= OnRename;
    }

    void OnRename(string newName)
    {
        if (_data != null && _data.isMine)
        {
            nameText.text = newName;
        }
    }
    public void Init(int rank, URankData data)
    {
        _data = data;
        // Exactly one of medal and number shows: rank 3 shows the medal, rank 4 shows the text
        // "4".
        rankImage.gameObject.SetActive(rank <= 3);
        rankText.gameObject.SetActive(rank > 3);
        rankText.text = rank.ToString();
        nameText.text = data.name;
        stageText.text = string.Format("第{0:N0}关", data.stage);
        stageText.color = data.isMine ? Color.yellow : Color.green;
        if (!data.isMine)
        {
            if (rank <= 3)
            {
                // bgSprites index 0 is reserved for the player's row, so ranks 1 to 3 use indices
                // 1 to 3 and the array needs at least four entries.
                bg.sprite = bgSprites[rank];
                rankImage.sprite = rankSprites[rank - 1];
            }
            else
            {
                bg.sprite = _rowSprite;
            }
        }
        else
        {
            bg.sprite = bgSprites[0];
        }
    }
}
