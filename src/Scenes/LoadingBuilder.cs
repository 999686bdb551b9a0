/*
 * Builds the Loading scene as a root canvas holding a LoadingScene, with a visible loading panel
 * and its label and an inactive story panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Loading scene: the loading panel, and the story of chapter 1, shown once before its map.
/// </summary>
public class LoadingBuilder : SceneBuilder
{
    public override string Name => "Loading";

    public override void Build()
    {
        GameObject root = ViewKit.Canvas("LoadingScene");
        LoadingScene loading = root.AddComponent<LoadingScene>();

        loading.loadingPanel = ViewKit.Ui(root.transform, "loadingPanel");
        ViewKit.Label(loading.loadingPanel.transform, "Text", "加载中……");

        GameObject panel = ViewKit.Ui(root.transform, "storyPanel");
        panel.SetActive(false);
        // One story, with id 1 and chapters from 1 to 1.
        var story = new GameStory { id = 1, cptFrom = 1, cptTo = 1, panel = panel, images = new List<Image>() };
        string[] lines = { "怪物大军突然来袭，家园危在旦夕。", "建造炮塔，合成升级，守住最后的防线！" };
        // Each line becomes an Image named image1, image2 and so on, with a Text child. The images
        // join the story's list in line order.
        for (int i = 0; i < lines.Length; i++)
        {
            Image image = ViewKit.Add<Image>(panel.transform, "image" + (i + 1));
            ViewKit.Label(image.transform, "Text", lines[i]);
            story.images.Add(image);
        }
        loading.stories = new List<GameStory> { story };
    }
}
