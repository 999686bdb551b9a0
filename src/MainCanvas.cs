/*
 * Owns the pools for floating UI elements under poolRoot. The instance registers itself in Awake
 * as the static share. Damage texts are queued objects created on demand and handed back by
 * RecycleText. Turret stars are instead cached one per turret on that turret's turretStar field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCanvas : MonoBehaviour
{
    public static MainCanvas share;
    public Transform poolRoot;
    public GameObject damageTextPrefab;
    public GameObject turretStarPrefab;

    private Queue<DamageText> _pool = new Queue<DamageText>();
    
    private void Awake()
    {
        share = this;
    }

    /// <summary>
    /// An empty pool gets one new instance, which is enqueued and then dequeued at once, so the
    /// caller always receives an object.
    /// </summary>
    public DamageText GetDamageText()
    {
        if (_pool.Count == 0)
        {
            var go = Instantiate(damageTextPrefab, poolRoot);
            go.transform.localPosition = Vector3.zero;
            // Zero scale keeps a fresh text invisible until DamageText.ShowDamage animates it.
            go.transform.localScale = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            _pool.Enqueue(go.GetComponent<DamageText>());
        }

        return _pool.Dequeue();
    }
    
    public void RecycleText(DamageText t)
    {
        // Deactivating hides the text while it waits in the queue; ShowDamage reactivates it.
        t.gameObject.SetActive(false);
        _pool.Enqueue(t);
    }
    
    public void ShowTurretStar(Turret t)
    {
        // Each turret keeps its own star object, created on first use and reused afterwards.
        var go = t.turretStar;
        if (go == null)
        {
            go = Instantiate(turretStarPrefab, poolRoot);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            t.turretStar = go;
        }

        go.SetActive(true);
        go.GetComponent<TurretStar>().Show(t);
    }
}
