/*
 * Builds the dialogs prefab in code: a root with DialogManager, a camera, a canvas that renders
 * through that camera, and a templates holder. The turret, stage, reward and panel builders fill
 * the canvas in that order. The settings, confirm, video and rename dialogs are then made here.
 * Each dialog is wired to its click handlers and stored in the matching DialogManager field, which
 * is how the manager reaches it later.
 */
using UnityEngine;

/// <summary>
/// The dialogs: DialogManager with its camera, its canvas holding every dialog and panel it opens
/// (inactive until shown), and an inactive holder of the item templates the dialogs copy.
/// </summary>
public class DialogsBuilder : PrefabBuilder
{
    public override string Name => "Dialogs";

    public override GameObject Build()
    {
        var root = new GameObject("Dialogs");
        DialogManager manager = root.AddComponent<DialogManager>();
        manager.dialogCamera = new GameObject("dialogCamera").AddComponent<Camera>();
        manager.dialogCamera.transform.SetParent(root.transform, false);
        manager.canvas = ViewKit.Canvas("canvas").GetComponent<Canvas>();
        manager.canvas.transform.SetParent(root.transform, false);
        // In ScreenSpaceCamera mode the dialogs are drawn by the dialog camera rather than as an
        // overlay.
        manager.canvas.renderMode = RenderMode.ScreenSpaceCamera;
        manager.canvas.worldCamera = manager.dialogCamera;
        GameObject templates = ViewKit.Ui(root.transform, "templates");
        // Deactivated before the builders put templates under it, so the templates never show or
        // run on their own.
        templates.SetActive(false);

        Transform canvas = manager.canvas.transform;
        TurretDialogs.Build(manager, canvas, templates.transform);
        StageDialogs.Build(manager, canvas);
        RewardDialogs.Build(manager, canvas, templates.transform);
        DialogPanels.Build(manager, canvas, templates.transform);

        SettingDialog setting = ViewKit.Dialog<SettingDialog>(canvas, "settingDialog");
        // Each switch reports its new bool state to its own SettingDialog handler.
        setting.soundSwitch = Switch(setting.transform, "soundSwitch", setting.SoundSwitchClick);
        setting.musicSwitch = Switch(setting.transform, "musicSwitch", setting.MusicSwitchClick);
        setting.highFpsSwitch = Switch(setting.transform, "highFpsSwitch", setting.HighFpsSwitchClick);
        setting.showDamageSwitch = Switch(setting.transform, "showDamageSwitch", setting.ShowDamageSwitchClick);
        ViewKit.Button(setting.transform, setting.CloseBtnClick);
        manager.settingDialog = setting.gameObject;

        ConfirmDialog confirm = ViewKit.Dialog<ConfirmDialog>(canvas, "confirmDialog");
        ViewKit.Button(confirm.transform, confirm.ConfirmClick);
        ViewKit.Button(confirm.transform, confirm.CancelClick);
        manager.confirmDialog = confirm.gameObject;

        VideoDialog video = ViewKit.Dialog<VideoDialog>(canvas, "videoDialog");
        ViewKit.Button(video.transform, video.VideoBtnClick);
        ViewKit.Button(video.transform, video.CloseBtnClick);
        manager.videoDialog = video.gameObject;

        RenameDialog rename = ViewKit.Dialog<RenameDialog>(canvas, "renameDialog");
        ViewKit.Button(rename.transform, rename.ConfirmBtnClick);
        ViewKit.Button(rename.transform, rename.CloseBtnClick);
        manager.renameDialog = rename.gameObject;

        return root;
    }

    /// <summary>
    /// A settings switch: tapping it flips it and reports to the dialog. Its knob rests on the
    /// "off" marker when on (SettingSwitch's own convention).
    /// </summary>
    private static SettingSwitch Switch(Transform parent, string name, UnityEngine.Events.UnityAction<bool> changed)
    {
        SettingSwitch sw = DialogParts.Part<SettingSwitch>(parent, name);
        // The two knob markers sit 40 units to either side of the switch's centre: off on the
        // right, on on the left.
        sw.off.localPosition = new Vector3(40f, 0f, 0f);
        sw.on.localPosition = new Vector3(-40f, 0f, 0f);
        // The event is created here before the dialog's handler is attached. A tap goes through
        // the added Button to sw.Click, and the switch then reports through onValueChanged.
        sw.onValueChanged = new SettingSwitch.SettingSwitchEvent();
        sw.onValueChanged.AddListener(changed);
        sw.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(sw.Click);
        return sw;
    }
}
