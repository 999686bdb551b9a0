/*
 * Health bar whose Value setter sets the Image fill to value divided by maxValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
    public Image bar;
    public double maxValue;
    private double _value;
    public double Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            // A value above the maximum raises the maximum, so fill never exceeds 1; e.g. max 100
            // and value 40 give a fill of 0.4.
            if (maxValue < value)
            {
                maxValue = value;
            }
            bar.fillAmount = (float)(_value / maxValue);
        }
    }
}
