using System;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// What a timeline event does, for an editor's list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    /// <summary>
    /// The group a timeline event is listed under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TEventCategoryAttribute : Attribute
    {
        public readonly string category;

        public TEventCategoryAttribute(string category)
        {
            this.category = category;
        }
    }
}
