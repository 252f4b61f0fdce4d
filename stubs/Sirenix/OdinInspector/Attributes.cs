// Stand-in for Odin Inspector's drawing attributes (Sirenix, absent): they only keep their arguments, nothing is drawn.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Odin also defines Large and Gigantic button sizes; only these two exist here.
    /// </summary>
    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22
    }

    /// <summary>
    /// Odin's enum also has other modes, such as FullEditor; only GUIOnly exists here.
    /// </summary>
    public enum InlineEditorModes
    {
        GUIOnly = 0
    }

    /// <summary>
    /// Odin also has Foldout and Hidden field modes; only Boxed exists here.
    /// </summary>
    public enum InlineEditorObjectFieldModes
    {
        Boxed = 0
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonSizes Size { get; private set; }

        /// <summary>
        /// Odin also lets a button take a display name through a string constructor; here only the
        /// size can be given.
        /// </summary>
        public ButtonAttribute()
        {
            Size = ButtonSizes.Small;
        }

        public ButtonAttribute(ButtonSizes size)
        {
            Size = size;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public string Condition { get; private set; }

        public object Value { get; private set; }

        public bool Animate { get; private set; }

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }

        public ShowIfAttribute(string condition, object optionalValue, bool animate = true)
        {
            Condition = condition;
            Value = optionalValue;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HideIfAttribute : Attribute
    {
        public string Condition { get; private set; }

        public bool Animate { get; private set; }

        public HideIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class FoldoutGroupAttribute : Attribute
    {
        public string GroupName { get; private set; }

        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class BoxGroupAttribute : Attribute
    {
        public string GroupName { get; private set; }

        public BoxGroupAttribute(string group)
        {
            GroupName = group;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class HorizontalGroupAttribute : Attribute
    {
        public string GroupName { get; private set; }

        public float LabelWidth { get; set; }

        public float Order { get; set; }

        public float MarginLeft { get; set; }

        public float MarginRight { get; set; }

        public HorizontalGroupAttribute(string group)
        {
            GroupName = group;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowPaging { get; set; } = true;

        public bool Expanded { get; set; }

        public int NumberOfItemsPerPage { get; set; }

        public string OnTitleBarGUI { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public string Action { get; private set; }

        public bool IncludeChildren { get; private set; }

        public OnValueChangedAttribute(string action, bool includeChildren = false)
        {
            Action = action;
            IncludeChildren = includeChildren;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class InlinePropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class HideLabelAttribute : Attribute
    {
    }

    /// <summary>
    /// Odin's version carries SpaceBefore and SpaceAfter amounts, with 8 before by default; this
    /// one keeps no spacing values.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class PropertySpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class PropertyOrderAttribute : Attribute
    {
        public float Order { get; private set; }

        public PropertyOrderAttribute(float order)
        {
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class PreviewFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class InlineEditorAttribute : Attribute
    {
        public InlineEditorModes DrawMode { get; private set; }

        public InlineEditorObjectFieldModes ObjectFieldMode { get; private set; }

        public bool Expanded { get; set; }

        public InlineEditorAttribute(InlineEditorModes inlineEditorMode, InlineEditorObjectFieldModes objectFieldMode)
        {
            DrawMode = inlineEditorMode;
            ObjectFieldMode = objectFieldMode;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class GUIColorAttribute : Attribute
    {
        public string GetColor { get; private set; }

        public GUIColorAttribute(string getColor)
        {
            GetColor = getColor;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class EnumToggleButtonsAttribute : Attribute
    {
    }
}
