/*
 * Builds the Login scene's two root canvases. The first holds a LoginPanel whose UI fields are
 * filled and whose login and register buttons are wired. The second holds an AADialogManager with
 * three inactive dialogs. Each dialog gets a title label, buttons named after its handlers, and a
 * reference on the manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Login scene: the login panel (account, password, log in, one-tap register) and the account
/// dialogs (verify, register, anti-addiction tips), whose root has its own Canvas because it
/// survives into the game.
/// </summary>
public class LoginBuilder : SceneBuilder
{
    public override string Name => "Login";

    public override void Build()
    {
        GameObject canvas = ViewKit.Canvas("Canvas");
        // Fill runs first and only creates unset fields. The two buttons below are extra children,
        // named LoginClick and RegisterClick after their handlers.
        LoginPanel login = ViewKit.Fill(ViewKit.Add<LoginPanel>(canvas.transform, "LoginPanel"));
        ViewKit.Button(login.transform, login.LoginClick);
        ViewKit.Button(login.transform, login.RegisterClick);

        GameObject root = ViewKit.Canvas("AADialogManager");
        AADialogManager manager = root.AddComponent<AADialogManager>();

        VerifyDialog verify = ViewKit.Dialog<VerifyDialog>(root.transform, "verifyDialog");
        // Find("Dialog") returns the child that ViewKit.Dialog created, so the title sits inside
        // it and not beside it.
        ViewKit.Label(verify.transform.Find("Dialog"), "title", "实名认证");
        ViewKit.Button(verify.transform, verify.ConfirmClick);
        ViewKit.Button(verify.transform, verify.CloseClick);
        manager.verifyDialog = verify.gameObject;

        RegisterDialog register = ViewKit.Dialog<RegisterDialog>(root.transform, "registerDialog");
        ViewKit.Label(register.transform.Find("Dialog"), "title", "注册成功");
        ViewKit.Button(register.transform, register.ReceiveClick);
        ViewKit.Button(register.transform, register.CloseClick);
        manager.registerDialog = register.gameObject;

        AATipDialog tip = ViewKit.Dialog<AATipDialog>(root.transform, "tipDialog");
        ViewKit.Label(tip.transform.Find("Dialog"), "title", "提示");
        ViewKit.Button(tip.transform, tip.ConfirmClick);
        // The tips are kept in a fixed order. Some entries carry a {0} placeholder, or {0} and
        // {1}, for the numbers to insert.
        tip.tips = new List<string>
        {
            "实名认证成功。您未满8周岁，每日22:00至次日8:00不能进行游戏，每日游戏时间不超过1.5小时，且不能进行游戏充值。",
            "实名认证成功。您已满8周岁未满16周岁，每日22:00至次日8:00不能进行游戏，每日游戏时间不超过1.5小时；单次充值不超过50元，每月充值累计不超过200元。",
            "实名认证成功。您已满16周岁未满18周岁，每日22:00至次日8:00不能进行游戏，每日游戏时间不超过1.5小时；单次充值不超过100元，每月充值累计不超过400元。",
            "实名认证成功。您已成年，祝您游戏愉快！",
            "该账号已经实名认证，请重新登录。",
            "您是未成年用户，根据国家防沉迷规定，每日22:00至次日8:00不能进行游戏，每日游戏时间不超过1.5小时。",
            "现在是22:00至次日8:00，根据国家防沉迷规定，未成年用户不能进行游戏。",
            "您今日剩余游戏时间：{0}",
            "您今日的游戏时间还剩{0}分钟，请注意休息。",
            "您今日的游戏时间已用完，请明天再来。",
            "根据国家防沉迷规定，未满8周岁的用户不能进行游戏充值。",
            "根据国家防沉迷规定，未满16周岁的用户单次充值不超过50元，每月充值累计不超过200元。本次充值{0}元，本月已充值{1}元。",
            "根据国家防沉迷规定，未满18周岁的用户单次充值不超过100元，每月充值累计不超过400元。本次充值{0}元，本月已充值{1}元。",
        };
        manager.tipDialog = tip.gameObject;
    }
}
