// Stand-in for the Plugin.InputKit library: radio buttons in a group whose SelectedIndex is the
// checked button's place; a tap checks a button and unchecks the others.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadioButtonGroupView)b).Select((int)n));

        public event EventHandler SelectedItemChanged;

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is RadioButton button)
            {
                button.Clicked += (s, e) => SelectedIndex = Children.IndexOf(button);
                if (button.IsChecked)
                {
                    SelectedIndex = Children.IndexOf(button);
                }
            }
        }

        void Select(int index)
        {
            var buttons = Children.OfType<RadioButton>().ToList();
            for (var i = 0; i < buttons.Count; i++)
            {
                buttons[i].IsChecked = Children.IndexOf(buttons[i]) == index;
            }
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false);
        readonly Label circle = new Label { Text = "○" };
        readonly Label label = new Label();

        public event EventHandler Clicked;

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(circle);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IsChecked)) circle.Text = IsChecked ? "●" : "○";
            };
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public string Text { get => label.Text; set => label.Text = value; }

        public Color TextColor { get => label.TextColor; set => label.TextColor = value; }

        public Color CircleColor { get => circle.TextColor; set => circle.TextColor = value; }
    }
}
