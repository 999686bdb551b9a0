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
    /// _value is assigned before the callback fires, so listeners that read Value see the new
    /// value. A change to or from null fires it too.
    /// </summary>
    public T Value {
        get
        {
            return _value;
        }
        set
        {
            T old = _value;
            _value = value;
            if (!Equals(value, old))
            {
                onValueChanged?.Invoke();
            }
        }
    }
}
