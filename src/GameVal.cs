using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// 用户游戏变量， 会在value值改变的时候出发回调
/// </summary>
/// <typeparam name="T"></typeparam>
public class GameVal<T>
{
    public UnityEvent onValueChanged;

    private T _value;
    /// <summary>
    /// The callback fires before _value is assigned, so listeners that read Value still see the old
    /// value. Assigning null never fires the callback.
    /// </summary>
    public T Value {
        get
        {
            return _value;
        }
        set
        {
            if (value != null)
            {
                if (!value.Equals(_value))
                {
                    onValueChanged?.Invoke();
                }
            }
            
            _value = value;
        }
    }
}
