/*
 * Labels a gem pack with its count and price and, on click, adds the gems. When an AntiAddiction
 * instance is present, the purchase is gated by age-based spending limits. That check runs inside
 * an action queued on DataActionManager, and only the two middle age bands can buy, within their
 * single and monthly limits.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreGemItem : MonoBehaviour
{
    public Text numText;
    public Text priceText;
    public int num;
    public int price;

    private void Start()
    {
        numText.text = "X" + num;
        priceText.text = price + "元";
    }

    public void Click()
    {
        SoundManager.PlayButton();

        if (AntiAddiction.ins != null)
        {
            DataActionManager.GetIns().AddAction(new DateTimeAction(this, (action) =>
            {
                AgeStep ageState = AntiAddiction.ins.GetAgeStep(DateTime.Now);
                // Amounts are passed in hundredths of the price: a price of 6 is checked and
                // recorded as 600.
                PaymentAmountState paymentAmountState = AntiAddiction.ins.GetPaymentAmountState(DateTime.Now, price * 100);


                // Age steps that are not listed here end with no gems and no tip.
                switch (ageState)
                {
                    case AgeStep.Less8:
                        // Players in the under-eight step get a tip and no gems.
                        AADialogManager.inst.ShowTipDialog(null, 10);
                        break;
                    case AgeStep.Over8Less16:
                        if (paymentAmountState == PaymentAmountState.NotSingleAmoun ||
                            paymentAmountState == PaymentAmountState.NotMouthAmoun)
                        {
                            // The tip receives the price and the amount spent so far, converted
                            // back by dividing by 100.
                            AADialogManager.inst.ShowTipDialog(null, 11, price, AntiAddiction.ins.GetPaymentAmount() / 100);
                        }
                        else
                        {
                            AntiAddiction.ins.AddPaymentAmount(price * 100);
                            ItemManager.Gems += num;
                        }
                        break;
                    case AgeStep.Over16Less18:
                        if (paymentAmountState == PaymentAmountState.NotSingleAmoun ||
                            paymentAmountState == PaymentAmountState.NotMouthAmoun)
                        {
                            AADialogManager.inst.ShowTipDialog(null, 12, price, AntiAddiction.ins.GetPaymentAmount() / 100);
                        }
                        else
                        {
                            AntiAddiction.ins.AddPaymentAmount(price * 100);
                            ItemManager.Gems += num;
                        }
                        break;
                }
            }));
        }
        else
        {
            ItemManager.Gems += num;
        }
    }
}
