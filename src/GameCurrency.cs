/*
 * A serializable amount of one currency type; the parameterless constructor gives type CO with 0.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class GameCurrency
{
    public CurrencyType type;
    public int num;

    public GameCurrency()
    {
        type = CurrencyType.CO;
        num = 0;
    }

    public GameCurrency(CurrencyType currencyType, int count)
    {
        type = currencyType;
        num = count;
    }
}
