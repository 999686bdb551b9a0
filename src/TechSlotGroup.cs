/*
 * Serializable inspector data: one tech group with its ordered list of slot settings.
 */
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;

[Serializable]
public class TechSlotGroup
{
    public TechGroup group;

    [ListDrawerSettings(ShowIndexLabels = true, OnBeginListElementGUI = "OnBeginListElementGUI")]
    public List<TechSlotSetting> slotSettings = new List<TechSlotSetting>();
}
