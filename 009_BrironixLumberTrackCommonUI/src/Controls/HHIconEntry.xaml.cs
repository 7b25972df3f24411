/*
 * A framed text entry that mirrors its bindable Text into an inner Entry and reports the Entry's
 * edits back. It highlights its inner frame while focused and re-raises the Entry's text, focus
 * and completion events as its own. The constructor finds the inner Entry as the content of the
 * first child of the root Grid. Text reaches the Entry by replacing the Entry's binding context
 * with a TextContext wrapper. Property-change handling briefly detaches the text-changed handler,
 * so this refresh does not feed back into Text.
 */
using System;
using Brironix.LumberTrack.Common.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace Brironix.LumberTrack.Common.UI.Controls
{
    public partial class HHIconEntry : Frame
    {
        Entry entry;
        Frame frame;
        /// <summary>
        /// Outline color saved on focus and restored on unfocus.
        /// </summary>
        Color currentColorFrame;

        public HHIconEntry()
        {
            InitializeComponent();

            var grid = Content as Grid;
            frame = grid.Children[0] as Frame;
            entry = frame.Content as Entry;
            entry.TextChanged += OnTextChanged;
            BindingContextChanged += HHIconEntry_BindingContextChanged;
            // Both focus events go to one handler, which tells them apart by IsFocused.
            Entry.Focused += OnFocused;
            Entry.Unfocused += OnFocused;
        }

        private void OnFocused(object sender, FocusEventArgs e)
        {
            // Any exception from recoloring or from a subscriber's handler is caught and dropped
            // here and does not propagate.
            try
            {
                if (e.IsFocused)
                {
                    // Saved before recoloring so the unfocus branch can restore the earlier color.
                    currentColorFrame = this.frame.OutlineColor;
                    this.frame.OutlineColor = Color.FromHex("#F58220");
                    Focused?.Invoke(this, e);
                }                
                else
                {
                    this.frame.OutlineColor = currentColorFrame;
                    Unfocused?.Invoke(this, e);
                }
            }
            catch (Exception)
            {

            }
        }

        private void SetBindingContext(object context)
        {
            string text = context?.ToString();
            // A new wrapper is made only when the Entry has no TextContext yet or its text
            // differs. With entry text "12", context "12" keeps the current wrapper, while "13" or
            // a null entry text replaces it.
            if (entry.BindingContext is TextContext)
            {
                if (!(entry.Text?.Equals(text) ?? false))
                {
                    // Manage the update of BindingContext by the user
                    entry.BindingContext = new TextContext(text);
                }
            }
            else
            {
                entry.BindingContext = new TextContext(text);
            }
        }

        public void RequestFocus()
        {
            entry.Focus();
        }

        /// <summary>
        /// Pushes Text into the Entry again whenever this control's binding context changes.
        /// </summary>
        void HHIconEntry_BindingContextChanged(object sender, System.EventArgs e)
        {
            SetBindingContext(Text);
        }
        /// <summary>
        /// Keyboard and IsPassword are write-only pass-throughs to the inner Entry.
        /// </summary>
        public Keyboard Keyboard
        {
            set => entry.Keyboard = value;
        }

        public bool IsPassword
        {
            set { entry.IsPassword = value; }
        }

        // Read by the platform renderer: soft keyboard on focus, camera scan button, entry kind (e.g. "Dimension").
        public bool HasSoftInput { get; set; } = true;
        public bool ShowCamera { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The callback writes the new value back through the Text setter; after SetValue the
        /// values already match, so the setter's check ends the round trip.
        /// </summary>
        public static BindableProperty TextProperty =
            BindableProperty.Create("Text",
                typeof(string),
                typeof(HHIconEntry),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((HHIconEntry)bindable).Text = newValue?.ToString();
                });

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                // The inequality check stops the callback's write-back and equal assignments from
                // raising further property changes.
                if (Text != value)
                {
                    SetValue(TextProperty, value);
                    // Raises the change explicitly, which also drives the Entry refresh in
                    // OnPropertyChanged.
                    OnPropertyChanged(nameof(Text));
                }
            }
        }

        public static BindableProperty FontSizeProperty =
            BindableProperty.Create("FontSize",
                typeof(string),
                typeof(HHIconEntry),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    ((HHIconEntry)bindable).FontSize = newValue?.ToString();
                });

        public string FontSize
        {
            get { return (string)GetValue(FontSizeProperty); }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        public Entry Entry
        {
            get => entry;
            set => entry = value;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged?.Invoke(sender, e);
            // Subscribers hear every change first. Only an enabled Entry whose text differs from
            // Text updates the context and then Text, so changes made while the Entry is disabled
            // stay out of Text.
            if (entry.IsEnabled && Text != entry.Text)
            {
                SetBindingContext(e.NewTextValue);
                Text = entry.Text;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextProperty.PropertyName)
            {
                // Detaching around the refresh keeps the Entry's resulting text change from
                // re-entering OnTextChanged and writing Text back.
                entry.TextChanged -= OnTextChanged;
                SetBindingContext(Text);
                entry.TextChanged += OnTextChanged;
            }
        }

        /// <summary>
        /// Wrapper used as the Entry's binding context; each text push replaces the wrapper rather
        /// than changing TextBinded.
        /// </summary>
        public class TextContext
        {
            public string TextBinded { get; set; }

            public TextContext(string text)
            {
                TextBinded = text;
            }
        }

        /// <summary>
        /// Each change is copied to the inner Entry's placeholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder",
            typeof(string),
            typeof(HHIconEntry),
            string.Empty,
            BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((HHIconEntry)bindable).Entry.Placeholder = newValue?.ToString();
            });

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set
            {
                SetValue(PlaceholderProperty, value);
            }
        }

        /// <summary>
        /// Setting any value, true or false, raises Completed with the inner Entry as the sender.
        /// </summary>
        public bool IsCompleted
        {
            set
            {
                Completed?.Invoke(Entry, EventArgs.Empty);
            }
        }

        public static BindableProperty CommandProperty = BindableProperty.Create("Command",
            typeof(Command),
            typeof(HHIconEntry));

        public Command Command
        {
            get
            {
                return (Command)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public static BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter",
            typeof(object),
            typeof(HHIconEntry));

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }
    }

    /// <summary>
    /// Adds no members, so it behaves exactly as HHIconEntry.
    /// </summary>
    public class HHIconEntryCateg : HHIconEntry
    {
    }
}
