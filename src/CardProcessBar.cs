/*
 * Shows a star level and a count/max progress bar, and switches the sprite and upgrade tag when
 * the bar is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardProcessBar : MonoBehaviour
{
    public Text starText;
    public Text processText;
    public GameObject upgradeTag;
    public Image processBar;

    public Sprite barSp1;
    public Sprite barSp2;
    
    public void SetProcess(int star, int count, int max)
    {
        starText.text = star.ToString();
        processText.text = count + "/" + max;
        // The fill is count/max, and a max of 0 gives a full bar with the tag hidden. Example:
        // 4/10 gives 0.4 with barSp1, and 10/10 gives 1 with barSp2 and the tag.
        processBar.fillAmount = max > 0 ? 1f * count / max : 1;
        
        upgradeTag.SetActive(processBar.fillAmount >= 1 && max > 0);
        processBar.sprite = processBar.fillAmount >= 1 ? barSp2 : barSp1;
    }
}
