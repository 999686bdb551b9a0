// Stand-in for the spine-unity inspector attributes (Spine.Unity): they pick names in the editor
// and do nothing here.
using System;

namespace Spine.Unity
{
    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
        }
    }

    public class SpineEvent : Attribute
    {
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false, bool audioOnly = false)
        {
        }
    }
}
