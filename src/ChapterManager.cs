/*
 * Holds the configured chapters and finds one either by id or by the inclusive stage range that
 * contains a level, with a static share set in Awake for global access.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour
{
    public static ChapterManager share;
    public List<Chapter> chapters = new List<Chapter>();

    public Chapter GetChapter(int id)
    {
        return chapters.Find(x => x.id == id);
    }

    public Chapter GetCurrentChapter1()
    {
        return GetChapterWithLevelId1(UserDataManager.CurrentStage);
    }

    public Chapter GetChapterWithLevelId1(int level)
    {
        foreach (var chapter in chapters)
        {
            // Both bounds are inclusive, so with overlapping ranges the earlier chapter in the
            // list wins, and null comes back when no range holds the level.
            if (level >= chapter.@from && level <= chapter.to)
            {
                return chapter;
            }
        }

        return null;
    }

    private void Awake()
    {
        share = this;
    }
}
