/*
 * Lazily creates one TipManager object that persists, and on the first ShowTip instantiates the
 * TipText prefab from Resources under it, reusing that instance for every later tip.
 */
using UnityEngine;

public class TipManager : MonoBehaviour
{
    private static TipManager inst;
    private TipText _tipText;

    public static TipManager GetInst()
    {
        // The first caller creates the object, and DontDestroyOnLoad keeps it across scene loads.
        if (inst == null)
        {
            inst = new GameObject("TipManager").AddComponent<TipManager>();
            DontDestroyOnLoad(inst.gameObject);
        }

        return inst;
    }

    public void ShowTip(string text)
    {
        if (_tipText == null)
        {
            GameObject tipText = Instantiate(Resources.Load("TipText"), transform) as GameObject;
            tipText.transform.localPosition = Vector3.zero;
            tipText.transform.localScale = Vector3.one;
            tipText.transform.localRotation = Quaternion.identity;
            _tipText = tipText.GetComponent<TipText>();
        }
       _tipText.Show(text);
    }
}
