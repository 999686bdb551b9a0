/*
 * Shows one leaderboard row: ranks 1 to 3 get their own background and medal sprites, and other
 * ranks show a number. While enabled, the row listens to UserDataManager.RenameEvent so that the
 * player's own name stays current.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVELeaderboardCell : MonoBehaviour
{
    public Image bgImage;
    public Sprite[] bgSprites;
    public Sprite mineBgSprite;
    public Sprite defaultSprite;
    public Image rankImage;
    public Sprite[] rankSprites;
    public Text rankText;

    public Text nameText;
    public Text scoreText;

    private UPveRankData _data;

    private void OnEnable()
    {
        UserDataManager.RenameEvent += OnRename;
    }

    private void OnDisable()
    {
        // This pairs with the subscription in OnEnable, so a disabled or destroyed cell gets no
        // further renames from the static event.
        UserDataManager.RenameEvent -= OnRename;
    }

    private void OnRename(string newName)
    {
        if(_data != null && _data.isMine)
        {
            nameText.text = newName;
        }
    }

    public void InitCell(int rank, UPveRankData data)
    {
        _data = data;

        // rank must be at least 1, and bgSprites and rankSprites need an entry for each of ranks 1
        // to 3.
        if (rank <= 3)
        {
            bgImage.sprite = bgSprites[rank - 1];
            rankImage.sprite = rankSprites[rank - 1];
            rankImage.SetNativeSize();
        }
        else
        {
            bgImage.sprite = data.isMine ? mineBgSprite : defaultSprite;
        }

        rankImage.gameObject.SetActive(rank <= 3);
        rankText.gameObject.SetActive(rank > 3);
        rankText.text = rank.ToString();
        nameText.text = data.name;
        // "N0" adds group separators and no decimals, so 1234567 shows as 1,234,567 under an
        // English culture.
        scoreText.text = data.score.ToString("N0");
    }

    /// <summary>
    /// InitMine always uses the player's own background and a text rank, even in the top three, and
    /// does not change whether rankText is active.
    /// </summary>
    public void InitMine(int rank, UPveRankData data)
    {
        _data = data;

        bgImage.sprite = mineBgSprite;
        rankImage.gameObject.SetActive(false);
        rankText.text = rank.ToString();
        nameText.text = data.name;
        scoreText.text = data.score.ToString("N0");
    }
}
