// Stand-in for Android's text widgets: TextView, EditText, AutoCompleteTextView, Button, the compound buttons and RadioGroup (Mono.Android is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Imitates Android's text widgets without the platform: setting a TextView's text runs it
    /// through the input filters, then raises the before, changed and after notifications to events
    /// and then watchers, in that order. EditText, AutoCompleteTextView and the buttons build on
    /// that path, and the compound buttons and RadioGroup keep a stored checked flag and id that
    /// they update together. Many setters only store a value or do nothing.
    /// </summary>
    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
    }

    /// <summary>Shows text; setting Text raises BeforeTextChanged, TextChanged and AfterTextChanged (and text watchers).</summary>
    [Register("android/widget/TextView")]
    public class TextView : View
    {
        private string _text = string.Empty;
        private readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        private IInputFilter[] _filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => _text;
            set => SetTextInternal(value);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(_text);
            set => SetTextInternal(value?.ToString());
        }

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public ColorStateList TextColors => new ColorStateList(new Color(CurrentTextColor));
        public float TextSize { get; set; } = 14f;
        public Typeface Typeface { get; private set; } = Typeface.Default;
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public ImeAction ImeOptions { get; set; }
        public bool SingleLine { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public int MinLines { get; private set; }
        /// <summary>
        /// Counts newline-separated parts of the text, so wrapping never adds lines and an empty
        /// text gives 1; Android counts laid-out lines and gives 0 before layout.
        /// </summary>
        public int LineCount => _text.Split('\n').Length;
        public TextUtils.TruncateAt? Ellipsize { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public string Error { get; set; }
        public Java.Lang.ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public bool TextIsSelectable { get; private set; }
        public int AutoLinkMask { get; set; }
        public bool LinksClickable { get; set; }
        public bool Editable => this is EditText;
        /// <summary>
        /// Builds a new copy on every call, so edits to it never reach the view; Android returns
        /// the view's live Editable, or null when the text is not editable.
        /// </summary>
        public IEditable EditableText => new SpannableStringBuilder(_text);

        public int Length() => _text.Length;

        public void SetText(string text, BufferType type) => SetTextInternal(text);
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => SetTextInternal(text?.ToString());
        public void SetText(int resid) => SetTextInternal(Context.GetString(resid));
        public void SetText(int resid, BufferType type) => SetTextInternal(Context.GetString(resid));
        public void SetText(char[] text, int start, int len) => SetTextInternal(new string(text, start, len));
        public void SetHint(int resid) => Hint = Context.GetString(resid);
        public void Append(string text) => SetTextInternal(_text + text);
        public void Append(Java.Lang.ICharSequence text) => SetTextInternal(_text + text);

        protected virtual void SetTextInternal(string value)
        {
            value = ApplyFilters(value ?? string.Empty);
            var old = _text;
            var oldSeq = new Java.Lang.String(old);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            foreach (var watcher in _watchers.ToList()) watcher.BeforeTextChanged(oldSeq, 0, old.Length, value.Length);
            _text = value;
            OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            foreach (var watcher in _watchers.ToList()) watcher.OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            var editable = new SpannableStringBuilder(value);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var watcher in _watchers.ToList()) watcher.AfterTextChanged(editable);
        }

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        private string ApplyFilters(string value)
        {
            foreach (var filter in _filters)
            {
                var filtered = filter.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannableString(string.Empty), 0, 0);
                if (filtered != null) value = filtered.ToString();
            }
            return value;
        }

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        public IInputFilter[] GetFilters() => _filters.ToArray();

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        /// <summary>
        /// Only the list's default colour is kept, so colours for other states such as pressed or
        /// disabled are lost and TextColors rebuilds a single-colour list.
        /// </summary>
        public void SetTextColor(ColorStateList colors) => CurrentTextColor = colors.DefaultColor;
        /// <summary>
        /// This setter and the ems, text appearance, horizontal scrolling, compound drawable and
        /// IME label setters below have empty bodies in this stub, while Android applies each of
        /// them to the view.
        /// </summary>
        public void SetHintTextColor(Color color) { }
        /// <summary>
        /// The unit is ignored and TextSize keeps the raw number, so 14 given in sp reads back as
        /// 14; Android converts the size to pixels and its getter returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetTextAppearance(Context context, int resId) { }
        public void SetTextAppearance(int resId) { }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) { SingleLine = singleLine; if (singleLine) MaxLines = 1; else if (MaxLines == 1) MaxLines = int.MaxValue; }
        public void SetLines(int lines) { MinLines = lines; MaxLines = lines; }
        public void SetMaxLines(int maxlines) => MaxLines = maxlines;
        public void SetMinLines(int minlines) => MinLines = minlines;
        public void SetMaxEms(int maxems) { }
        public void SetMinEms(int minems) { }
        public void SetEms(int ems) { }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        public void SetError(string error) => Error = error;
        public void SetError(Java.Lang.ICharSequence error, Drawable icon) => Error = error?.ToString();
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetImeActionLabel(Java.Lang.ICharSequence label, ImeAction actionId) { }

        /// <summary>Fires the editor action (as the keyboard's action key does); true when handled.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            // Only the event runs here; when no handler handles Next or Done, Android itself moves
            // focus or closes the keyboard, which this stub never does.
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    [Register("android/widget/EditText")]
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        /// <summary>
        /// Neither overload checks its range: an index past the text is stored as given, whereas
        /// Android throws IndexOutOfBoundsException.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = index; SelectionEnd = index; }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Length(); }
        public void ExtendSelection(int index) => SelectionEnd = index;

        protected override void SetTextInternal(string value)
        {
            base.SetTextInternal(value);
            // Every text change here puts the cursor after the last character; Android's setText
            // leaves it at the start.
            SelectionStart = SelectionEnd = Length();
        }
    }

    /// <summary>An edit box offering completions from its adapter.</summary>
    [Register("android/widget/AutoCompleteTextView")]
    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public int DropDownHeight { get; set; } = ViewGroup.LayoutParams.WrapContent;
        public int DropDownWidth { get; set; } = ViewGroup.LayoutParams.WrapContent;
        public int ListSelection { get; set; } = AdapterView.InvalidPosition;
        public bool IsPopupShowing { get; private set; }
        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public event EventHandler DismissEvent;

        public void SetAdapter<T>(T adapter) where T : IListAdapter => Adapter = adapter;

        /// <summary>
        /// The list opens whenever the adapter has any item, with no filtering by the typed text,
        /// and typing never opens it here, unlike Android.
        /// </summary>
        public void ShowDropDown() => IsPopupShowing = Adapter != null && Adapter.Count > 0;

        public void DismissDropDown()
        {
            if (!IsPopupShowing) return;
            IsPopupShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Completes with the selected suggestion, if the drop down shows one.</summary>
        public void PerformCompletion()
        {
            if (IsPopupShowing && ListSelection >= 0 && Adapter != null && ListSelection < Adapter.Count)
            {
                ChooseSuggestion(ListSelection);
            }
            DismissDropDown();
        }

        /// <summary>The suggestion texts the adapter offers (a host-side convenience).</summary>
        public IReadOnlyList<string> Suggestions => Adapter == null ? new string[0] : Enumerable.Range(0, Adapter.Count).Select(i => AdapterText.Of(Adapter, i)).ToList();

        /// <summary>Picks suggestion <paramref name="position"/> as a user tapping it: sets the text and raises ItemClick.</summary>
        public void ChooseSuggestion(int position)
        {
            Text = AdapterText.Of(Adapter, position);
            IsPopupShowing = false;
            var args = new AdapterView.ItemClickEventArgs(null, this, position, Adapter.GetItemId(position));
            ItemClick?.Invoke(this, args);
            OnItemClickListener?.OnItemClick(null, this, position, Adapter.GetItemId(position));
        }

        public void SetText(string text, bool filter) => Text = text;
    }

    [Register("android/widget/MultiAutoCompleteTextView")]
    public class MultiAutoCompleteTextView : AutoCompleteTextView
    {
        public MultiAutoCompleteTextView(Context context) : base(context) { }
        public MultiAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/Button")]
    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>A two-state button: a click toggles Checked, which raises CheckedChange.</summary>
    [Register("android/widget/CompoundButton")]
    public abstract class CompoundButton : Button, ICheckable
    {
        private bool _checked;
        private IOnCheckedChangeListener _listener;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                OnCheckedChanged(value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                _listener?.OnCheckedChanged(this, value);
            }
        }

        internal virtual void OnCheckedChanged(bool isChecked) { }

        public virtual void Toggle() => Checked = !Checked;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public void SetButtonDrawable(int resId) { }
        public void SetButtonDrawable(Drawable drawable) { }

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            // Always reports true here; Android returns whether a click listener handled the
            // click.
            return true;
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }

    [Register("android/widget/CheckBox")]
    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>A radio button: a click checks it (never unchecks); inside a RadioGroup the others are unchecked.</summary>
    [Register("android/widget/RadioButton")]
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void Toggle()
        {
            if (!Checked) Checked = true;
        }

        internal override void OnCheckedChanged(bool isChecked)
        {
            if (isChecked) (Parent as RadioGroup)?.ChildChecked(this);
        }
    }

    [Register("android/widget/Switch")]
    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; } = "ON";
        public string TextOff { get; set; } = "OFF";
    }

    [Register("android/widget/ToggleButton")]
    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ToggleButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string TextOn { get; set; } = "ON";
        public string TextOff { get; set; } = "OFF";
    }

    [Register("android/widget/CheckedTextView")]
    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context) { }
        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked { get; set; }
        public void Toggle() => Checked = !Checked;
        public void SetCheckMarkDrawable(int resId) { }
    }

    /// <summary>Holds radio buttons, one checked at a time; raises CheckedChange with the checked id.</summary>
    [Register("android/widget/RadioGroup")]
    public class RadioGroup : LinearLayout
    {
        private int _checkedId = -1;
        private bool _updating;
        private IOnCheckedChangeListener _listener;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        protected RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId => _checkedId;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public void Check(int id)
        {
            // Checking goes through the button's own Toggle, so an id with no RadioButton under
            // the group changes nothing here; Android still records that id as the checked one and
            // reports the change.
            if (id != -1 && id == _checkedId) return;
            if (id == -1)
            {
                ClearCheck();
                return;
            }
            (FindViewById(id) as RadioButton)?.Toggle();
        }

        public void ClearCheck()
        {
            _updating = true;
            foreach (var button in Descendants().OfType<RadioButton>()) button.Checked = false;
            _updating = false;
            SetChecked(-1);
        }

        public override void AddView(View child, int index)
        {
            base.AddView(child, index);
            if (child is RadioButton radio && radio.Checked) ChildChecked(radio);
        }

        internal void ChildChecked(RadioButton button)
        {
            if (_updating) return;
            _updating = true;
            foreach (var other in Descendants().OfType<RadioButton>().Where(b => b != button)) other.Checked = false;
            _updating = false;
            SetChecked(button.Id);
        }

        private void SetChecked(int id)
        {
            if (_checkedId == id) return;
            _checkedId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
            _listener?.OnCheckedChanged(this, id);
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A short message; Show() records its text in ActivityHost.Toasts (and the log).</summary>
    public class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public GravityFlags Gravity { get; private set; }
        public bool IsShowing { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        public void SetText(string text) => Text = text;
        public void SetText(int resId) => Text = Context.GetString(resId);
        public void SetText(Java.Lang.ICharSequence text) => Text = text?.ToString();
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public void Show()
        {
            IsShowing = true;
            Android.App.ActivityHost.RecordToast(this);
        }

        public void Cancel() => IsShowing = false;
    }

    public static class AdapterText
    {
        /// <summary>The text an adapter shows for an item: that of its view's first text view, else its object's text.</summary>
        public static string Of(IAdapter adapter, int position)
        {
            if (adapter is ArrayAdapter array) return array.GetItemText(position);
            var view = adapter is ISpinnerAdapter spinner ? spinner.GetDropDownView(position, null, null) : adapter.GetView(position, null, null);
            var text = view as TextView ?? (view as ViewGroup)?.Descendants().OfType<TextView>().FirstOrDefault();
            return text != null ? text.Text : adapter.GetItem(position)?.ToString();
        }
    }
}
