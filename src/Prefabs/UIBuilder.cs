using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "UI" prefab that StageModeController instantiates at map start: the UIController, its main
/// canvas (MainCanvas with the damage-text and turret-star pools), the main HUD, the panels the
/// HUD buttons open, and an inactive holder of the item templates they copy.
/// </summary>
public class UIBuilder : PrefabBuilder
{
    public override string Name
    {
        get { return "UI"; }
    }

    public override GameObject Build()
    {
        GameObject root = new GameObject("UI");
        UIController ui = root.AddComponent<UIController>();
        Transform templates = Hidden(root.transform, "templates").transform;

        GameObject canvasObject = ViewKit.Ui(root.transform, "mainCanvas", typeof(Canvas), typeof(GraphicRaycaster));
        Transform canvas = canvasObject.transform;
        ui.mainCanvas = canvasObject.GetComponent<Canvas>();
        BuildMainCanvas(canvasObject.AddComponent<MainCanvas>(), templates);

        ui.mainPanel = MainPanelBuilder.Build(canvas, ui, templates);
        ui.turretPanel = TurretHeroPanelBuilder.Build(canvas, root.transform, templates);
        // The hero tab lives in the turret and hero panel, so the hero button opens that panel.
        ui.heroPanel = ui.turretPanel;
        ui.shopPanel = StagePanelsBuilder.Shop(canvas);
        ui.techPanel = StagePanelsBuilder.Tech(canvas);
        ui.mapPanel = StagePanelsBuilder.Map(canvas);
        ui.pveRankPanel = StagePanelsBuilder.PveRank(canvas, templates);
        return root;
    }

    private static void BuildMainCanvas(MainCanvas mainCanvas, Transform templates)
    {
        ViewKit.Fill(mainCanvas);
        DamageText damage = DialogParts.Template<DamageText>(mainCanvas.damageTextPrefab, templates);
        damage.outline = damage.damageText.gameObject.AddComponent<Outline>();
        // One colour for each turret type value, 0 to 4.
        damage.colorList = new List<Color>
        {
            Color.white, Color.yellow, Color.green, new Color(0, 1, 1, 1), new Color(1, 0, 1, 1)
        };
        DialogParts.Template<TurretStar>(mainCanvas.turretStarPrefab, templates);
    }

    /// <summary>A button handler that the component keeps private (the editor wired it all the same).</summary>
    public static UnityAction Handler(Component target, string method)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m);
    }

    /// <summary>An inactive child, for objects the code shows later.</summary>
    public static GameObject Hidden(Transform parent, string name, params Type[] components)
    {
        GameObject go = ViewKit.Ui(parent, name, components);
        go.SetActive(false);
        return go;
    }
}
