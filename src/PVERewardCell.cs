/*
 * Draws one rank band's rewards: the band label and a row of reward items joined by plus signs.
 * InitCell sets up a new cell in the reward overview and uses medal art for the top three bands.
 * InitMine refills the player's own reward row and hides the row when there is no band.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVERewardCell : MonoBehaviour
{
    public Image bgImage;
    public Sprite[] bgSprites;
    public Image rankImage;
    public Sprite[] rankSprites;
    public Text rankText;
    public Transform rewardContent;
    public GameObject rewardPrefab;
    public Sprite addSprite;
    public void InitCell(PVERankRewardConfig cfg)
    {
        if (cfg.rankFrom <= 3)
        {
            // Bands starting at ranks 1 to 3 index both sprite arrays with rankFrom - 1, so each
            // array needs at least three entries.
            bgImage.sprite = bgSprites[cfg.rankFrom - 1];
            rankImage.sprite = rankSprites[cfg.rankFrom - 1];
            rankImage.gameObject.SetActive(true);
            rankText.gameObject.SetActive(false);
        }
        else
        {
            rankImage.gameObject.SetActive(false);
            rankText.gameObject.SetActive(true);
            // Other bands show their inclusive range, for example "4-10".
            rankText.text = cfg.rankFrom + "-" + cfg.rankTo;
        }

        // InitCell adds to rewardContent without clearing it, so it suits only a newly
        // instantiated cell.
        for (var i = 0; i < cfg.rewards.Count; i++)
        {
            var go = Instantiate(rewardPrefab, rewardContent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponent<GameItemDisplay>().Init(cfg.rewards[i].item,cfg.rewards[i].count);
            // A plus goes between items and never after the last: three rewards give three items
            // and two plus signs.
            if (i != cfg.rewards.Count - 1)
            {
                Image add = new GameObject("plus").AddComponent<Image>();
                add.sprite = addSprite;
                add.transform.SetParent(rewardContent);
                add.transform.localPosition = Vector3.zero;
                add.transform.localRotation = Quaternion.identity;
                add.transform.localScale = Vector3.one;
                // Sizes the plus to its sprite after its local transform is reset under
                // rewardContent.
                add.SetNativeSize();
            }
        }
    }

    public void InitMine(PVERankRewardConfig cfg)
    {
        if (cfg == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // visits every old child.
        for (var i = 0; i < rewardContent.childCount; i++)
        {
            Destroy(rewardContent.GetChild(i).gameObject);
        }

        for (var i = 0; i < cfg.rewards.Count; i++)
        {
            var go = Instantiate(rewardPrefab, rewardContent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponent<GameItemDisplay>().Init(cfg.rewards[i].item,cfg.rewards[i].count);
            if (i != cfg.rewards.Count - 1)
            {
                Image add = new GameObject("plus").AddComponent<Image>();
                add.sprite = addSprite;
                add.transform.SetParent(rewardContent);
                add.transform.localPosition = Vector3.zero;
                add.transform.localRotation = Quaternion.identity;
                add.transform.localScale = Vector3.one;
                add.SetNativeSize();
            }
        }
    }

}
