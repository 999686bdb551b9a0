// Stand-in for the Odin Inspector attributes (Sirenix.OdinInspector): they only shape the editor,
// so here they take their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class AssetsOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute()
        {
        }

        /// <summary>
        /// Like every constructor in this stub, it drops its arguments, so the attribute keeps no
        /// group name or settings. Odin's attributes store these values for the inspector to draw
        /// with.
        /// </summary>
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DelayedPropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnumToggleButtonsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideReferenceObjectPickerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth;
        public float MarginLeft;
        public float Width;

        /// <summary>
        /// Both constructors ignore width and the margins, so Width and MarginLeft read 0 unless
        /// they are set by name. Odin's constructor copies width and marginLeft into these fields.
        /// </summary>
        public HorizontalGroupAttribute(float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0)
        {
        }

        public HorizontalGroupAttribute(string group, float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InlinePropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LabelTextAttribute : Attribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LabelWidthAttribute : Attribute
    {
        public LabelWidthAttribute(float width)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool DraggableItems;
        public bool Expanded;
        public bool ShowIndexLabels;
        public string CustomAddFunction;
        public string OnBeginListElementGUI;
        public string OnEndListElementGUI;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MaxValueAttribute : Attribute
    {
        public MaxValueAttribute(string expression)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(double minValue)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnInspectorGUIAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class PreviewFieldAttribute : Attribute
    {
        public PreviewFieldAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(float order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class SuffixLabelAttribute : Attribute
    {
        public bool Overlay;

        public SuffixLabelAttribute(string label, bool overlay = false)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab, bool useFixedHeight = false, float order = 0)
        {
        }

        public TabGroupAttribute(string group, string tab, bool useFixedHeight = false, float order = 0)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TableListAttribute : Attribute
    {
        public bool AlwaysExpanded;
        public bool ShowIndexLabels;
        public bool ShowPaging;
    }

    public enum TitleAlignments
    {
        Left,
        Centered,
        Right,
        Split
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle = null, TitleAlignments titleAlignment = TitleAlignments.Left, bool horizontalLine = true, bool bold = true)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValueDropdownAttribute : Attribute
    {
        public bool AppendNextDrawer;
        public bool DrawDropdownForListElements;
        public bool ExcludeExistingValuesInList;
        public bool IsUniqueList;
        public string DropdownTitle;

        /// <summary>
        /// The getter name is dropped, so no dropdown values are ever looked up. Odin resolves
        /// valuesGetter to the member that supplies the dropdown's items.
        /// </summary>
        public ValueDropdownAttribute(string valuesGetter)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId, float order = 0)
        {
        }
    }
}
