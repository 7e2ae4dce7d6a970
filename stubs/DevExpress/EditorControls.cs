// Stands in for DevExpress.XtraEditors.Controls (EditorButton, ImageComboBoxItem, ComboBoxItem, RadioGroupItem,
// ButtonPressedEventArgs and the editor enums) as the first commit's files use it.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Combo, Delete }

    public enum BorderStyles { NoBorder, Style3D }

    public enum ShowDropDown { Never }

    public enum StyleIndeterminate { Inactive, Grayed }

    // Standard is the default: the text can be typed.
    public enum TextEditStyles { Standard, HideTextEditor }

    /// <summary>A button of a button editor; Kind tells what it shows (a button made without one is a Combo button:
    /// the handlers of the smart-folder rule editors open their pickers on it).</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Combo) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Visible = true; }
        public ButtonPredefines Kind { get; set; }
        public bool Visible { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class ButtonPressedEventArgs : EventArgs
    {
        internal ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    /// <summary>An item of an image combo box: the text shown, the value stored and an image index.</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }

        /// <summary>The image index is not drawn by this stand-in.</summary>
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description; Value = value;
        }
        internal string Description { get; private set; }
        internal object Value { get; private set; }
        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : List<ImageComboBoxItem> { }

    /// <summary>An item of a combo box list.</summary>
    public class ComboBoxItem
    {
        public ComboBoxItem(object value) { Value = value; }
        internal object Value { get; private set; }
        public override string ToString() { return Value == null ? string.Empty : Value.ToString(); }
    }

    /// <summary>Items of a combo box: strings or ComboBoxItem objects.</summary>
    public class ComboBoxItemCollection : List<object> { }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        internal object Value { get; private set; }
        internal string Description { get; private set; }
    }

    public class RadioGroupItemCollection : List<RadioGroupItem> { }
}
