// Stand-in for Sirenix Odin Inspector (Sirenix.OdinInspector): the editor attributes the scripts use. Attributes only; they
// shape the editor's inspector and have no effect at run time.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small }

    public class RequiredAttribute : Attribute { }
    public class SceneObjectsOnlyAttribute : Attribute { }
    public class AssetsOnlyAttribute : Attribute { }
    public class HideInEditorModeAttribute : Attribute { }

    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false) { }
    }

    public class MinValueAttribute : Attribute
    {
        public MinValueAttribute(double minValue) { }
    }

    public class MaxValueAttribute : Attribute
    {
        public MaxValueAttribute(double maxValue) { }
    }

    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { }
    }

    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string memberName, bool animate = true) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName, bool animate = true) { }
    }

    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string methodName) { }
    }
}
