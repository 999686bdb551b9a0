/*
 * Holds one guide's fixed settings and texts. Its progress lives in a saved record that Data finds
 * by guideId in the user's guide data; if that record is missing, Data creates it and adds it.
 * TextIndex, Step and Finished read and write that record, so each access goes through this
 * lookup.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class GuideData
{
    public int guideId;
    public int targetLevel;
    public GuideType type;
    
    public List<string> guideTexts = new List<string>();

    public string Text
    {
        get
        {
            // If TextIndex is at or past the end of guideTexts, this returns an empty string; with
            // three texts and TextIndex 3 it returns empty.
            if (TextIndex < guideTexts.Count)
            {
                return guideTexts[TextIndex];
            }
            
            return "";
        }
    }

    #region Data
    public int TextIndex
    {
        get => Data.textIndex;
        set => Data.textIndex = value;
    }

    public int Step
    {
        get => Data.step;
        set => Data.step = value;
    }

    public bool Finished
    {
        get => Data.finished;
        set => Data.finished = value;
    }

    public UGuideData Data
    {
        get
        {
            UGuideData data = UserDataManager.GameData.guide.GetData(guideId);
            if (data == null)
            {
                data = new UGuideData();
                data.guideId = guideId;
                
                UserDataManager.GameData.guide.datas.Add(data);
            }
            return data;
        }
    }
    #endregion
}
