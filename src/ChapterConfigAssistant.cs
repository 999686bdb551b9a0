/*
 * Exposes the chapter list of the ChapterManager that RequireComponent guarantees on the same
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ChapterManager))]
public class ChapterConfigAssistant : MonoBehaviour
{
    public List<Chapter> GetChapterData()
    {
        return GetComponent<ChapterManager>().chapters;
    }
}
