/*
 * Shows one hero model at a time under root for viewing. Each hero type is created once, the first
 * time it is asked for, then kept in _heroes and reused with InFight off. Rotate turns whichever
 * hero is currently shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroCamera : MonoBehaviour
{
    private List<Hero> _heroes = new List<Hero>();
    public Transform root;

    private GameObject _current;

    public void ShowHero(HeroType t)
    {
        if (_current)
        {
            _current.SetActive(false);
        }

        var hero = _heroes.Find(x => x.type == t);
        // A new hero gets InFight false before its Start runs, so its animator is set to unscaled
        // time when its skin is applied.
        if (!hero)
        {
            var heroItem = ItemManager.Instance.Heroes.Find(x => x.type == t);
            var heroObj = Instantiate(heroItem.prefab, root);
            heroObj.transform.localPosition = Vector3.zero;
            heroObj.transform.localScale = Vector3.one;
            heroObj.transform.localRotation = Quaternion.identity;
            var heroComponent = heroObj.GetComponent<Hero>();
            heroComponent.InFight = false;
            _heroes.Add(heroComponent);
        }

        foreach (var heroInstance in _heroes)
        {
            // Resets the rotation of every cached hero so the shown hero starts facing forward.
            heroInstance.transform.localRotation = Quaternion.identity;
            heroInstance.gameObject.SetActive(t == heroInstance.type);
            if (t == heroInstance.type)
            {
                _current = heroInstance.gameObject;
            }
        }
    }

    public void Rotate(float delta)
    {
        if (_current)
        {
            // Rotation scales with unscaled time, so dragging still turns the hero while the game
            // is paused. At delta 0.1 and 60 fps it turns about 1.7 degrees per frame.
            _current.transform.Rotate(0, -delta * Time.unscaledDeltaTime * 1000, 0);
        }
    }
}
