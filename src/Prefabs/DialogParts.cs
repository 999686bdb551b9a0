using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parts the Dialogs prefab uses in several dialogs: cards, item cells, effects, and the item
/// templates that the dialogs instantiate.
/// </summary>
public static class DialogParts
{
    /// <summary>A game component on a new UI child, its UI fields filled.</summary>
    public static T Part<T>(Transform parent, string name) where T : Component
    {
        return ViewKit.Fill(ViewKit.Add<T>(parent, name));
    }

    /// <summary>
    /// Makes the child that ViewKit.Fill gave a prefab field into a template holding T, kept under
    /// the inactive templates holder, so that its copies start active, as copies of a prefab asset do.
    /// </summary>
    public static T Template<T>(GameObject slot, Transform templates) where T : Component
    {
        slot.transform.SetParent(templates, false);
        return ViewKit.Fill(slot.AddComponent<T>());
    }

    /// <summary>Puts the members under a new child of the parent, for code that reads a member's parent.</summary>
    public static Transform Group(Transform parent, string name, params Component[] members)
    {
        Transform group = ViewKit.Ui(parent, name).transform;
        foreach (Component member in members)
        {
            member.transform.SetParent(group, false);
        }
        return group;
    }

    /// <summary>Count plain children named name0, name1 ...</summary>
    public static GameObject[] Objects(Transform parent, string name, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = ViewKit.Ui(parent, name + i);
        }
        return list;
    }

    /// <summary>An inactive Spine effect on a new child, that plays once when shown and then hides itself.</summary>
    public static SkeletonGraphicAutoPlay Effect(Transform parent, string name)
    {
        return Effect(ViewKit.Ui(parent, name));
    }

    /// <summary>Makes the object an inactive Spine effect that plays once when shown and then hides itself.</summary>
    public static SkeletonGraphicAutoPlay Effect(GameObject go)
    {
        SkeletonGraphicAutoPlay effect = go.AddComponent<SkeletonGraphicAutoPlay>();
        effect.startingAnimation = "animation";
        go.SetActive(false);
        return effect;
    }

    /// <summary>A card's progress bar: stars, count, upgrade tag and fill.</summary>
    public static CardProcessBar ProcessBar(Transform parent)
    {
        return Part<CardProcessBar>(parent, "bar");
    }

    /// <summary>A turret card; its button opens the turret's details, its level badge pops on upgrade.</summary>
    public static TurretCard TurretCard(TurretCard card)
    {
        card.bgSprites = new Sprite[4];
        card.bar = ProcessBar(card.transform);
        card.anim1 = Effect(card.transform, "anim1");
        card.anim2 = Effect(card.transform, "anim2");
        Group(card.transform, "lvBadge", card.lvText);
        card.button.onClick.AddListener(card.Click);
        return card;
    }

    /// <summary>A builder or location card.</summary>
    public static ToolCard ToolCard(ToolCard card, ToolItemType type)
    {
        card.type = type;
        card.bar = ProcessBar(card.transform);
        card.anim1 = Effect(card.transform, "anim1");
        Group(card.transform, "lvBadge", card.lvText);
        return card;
    }

    /// <summary>A hero card, as a chest shows it.</summary>
    public static HeroCard HeroCard(HeroCard card)
    {
        card.bar = ProcessBar(card.transform);
        return card;
    }

    /// <summary>The cell that shows one granted item: icon, level icon, count and name.</summary>
    public static GameItemDisplay ItemDisplay(GameObject slot, Transform templates)
    {
        GameItemDisplay display = Template<GameItemDisplay>(slot, templates);
        display.lvImage.gameObject.SetActive(false);
        return display;
    }

    /// <summary>A button on a plain object that a dialog holds as a GameObject field.</summary>
    public static Button ButtonOn(GameObject go, UnityEngine.Events.UnityAction click)
    {
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }
}
