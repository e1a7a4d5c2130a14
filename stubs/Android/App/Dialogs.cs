// Stand-in for Android's dialogs: Dialog, AlertDialog (+Builder), ProgressDialog, DatePickerDialog, DialogFragment; shown dialogs are listed in ActivityHost.Dialogs for a host to read and answer (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [Register("android/app/Dialog")]
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private bool _created;
        private bool _cancelFired;
        private IDialogInterfaceOnDismissListener _dismissListener;
        private IDialogInterfaceOnCancelListener _cancelListener;
        private ActionBar _actionBar;

        public Dialog(Context context)
            : this(context, 0)
        {
        }

        /// <summary>
        /// themeResId is ignored in this stub. Android instead wraps the context in that theme, so
        /// the dialog's views take their style from it.
        /// </summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
            OwnerActivity = context as Activity;
            Window = new Window(context);
        }

        /// <summary>
        /// This stub's body is empty, so Context, OwnerActivity and Window stay null. On an
        /// instance made this way, SetTitle, SetContentView and FindViewById throw
        /// NullReferenceException, unlike Xamarin, where this constructor wraps an existing Java
        /// peer.
        /// </summary>
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }
        public Activity OwnerActivity { get; set; }
        public Window Window { get; }
        public ActionBar ActionBar => OwnerActivity == null ? null : (_actionBar ?? (_actionBar = new ActionBar(OwnerActivity)));
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
        public View CurrentFocus => Window.CurrentFocus;

        /// <summary>True from Show to Dismiss (a hidden dialog still "shows", as on a device).</summary>
        public bool IsShowing { get; private set; }

        /// <summary>True while the dialog is on screen (shown and not hidden).</summary>
        public bool IsVisible { get; private set; }

        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;

        /// <summary>The title as shown.</summary>
        public string Title { get; private set; }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public void SetTitle(string title)
        {
            Title = title;
            Window.SetTitle(title == null ? null : new Java.Lang.String(title));
        }

        public void SetTitle(int titleId) => SetTitle(Context.GetString(titleId));

        public void SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;

        public void SetContentView(int layoutResID)
        {
            Window.Decor.ContentFrame.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, Window.Decor.ContentFrame, true);
        }

        public void SetContentView(View view)
        {
            Window.Decor.ContentFrame.RemoveAllViews();
            if (view.Parent is ViewGroup parent) parent.RemoveView(view);
            Window.Decor.ContentFrame.AddView(view);
        }

        public View FindViewById(int id) => Window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        /// <summary>
        /// This stub ignores featureId and always returns true. Android instead passes the request
        /// to the dialog's window and returns whether the feature is supported.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }

        internal virtual void BuildContent() { }

        public virtual void Show()
        {
            if (!_created)
            {
                _created = true;
                BuildContent();
                OnCreate(null);
            }
            if (IsShowing)
            {
                if (!IsVisible)
                {
                    IsVisible = true;
                    ActivityHost.DialogShown(this);
                }
                return;
            }
            IsShowing = true;
            IsVisible = true;
            _cancelFired = false;
            OnStart();
            ActivityHost.DialogShown(this);
            // ShowEvent runs synchronously inside Show here. Android posts the show message to the
            // dialog's handler, so show listeners run later on the UI loop.
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Takes the dialog off the screen without dismissing it.</summary>
        public virtual void Hide()
        {
            if (!IsVisible) return;
            IsVisible = false;
            ActivityHost.DialogHidden(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            IsVisible = false;
            ActivityHost.DialogHidden(this);
            OnStop();
            // DismissEvent and the dismiss listener run synchronously before Dismiss returns.
            // Android posts the dismiss message to the dialog's handler, so its listeners run only
            // after the current UI-thread work finishes.
            DismissEvent?.Invoke(this, EventArgs.Empty);
            _dismissListener?.OnDismiss(this);
        }

        public virtual void Cancel()
        {
            if (!_cancelFired)
            {
                _cancelFired = true;
                // The cancel callbacks also run inline here, before Dismiss. Android posts the
                // cancel message, so both callbacks come later on the UI loop.
                CancelEvent?.Invoke(this, EventArgs.Empty);
                _cancelListener?.OnCancel(this);
            }
            Dismiss();
        }

        /// <summary>Back pressed while the dialog is on top: cancels it when it is cancelable.</summary>
        public virtual void OnBackPressed()
        {
            if (Cancelable) Cancel();
        }

        /// <summary>The window is gone (its activity was destroyed): off the screen, no callbacks.</summary>
        internal void RemoveWindow()
        {
            IsShowing = false;
            IsVisible = false;
            ActivityHost.DialogHidden(this);
        }

        public override string ToString() => GetType().Name + "{title=\"" + Title + "\"}";
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
        public bool Handled { get; set; }
        public Keycode KeyCode { get; }
        public KeyEvent Event { get; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    /// <summary>
    /// A dialog with a title, a message or items or a custom view, and up to three buttons. A host
    /// reads Title, Message, Items, CustomView and answers with PressPositive/PressNegative/
    /// PressNeutral/ChooseItem/Cancel.
    /// </summary>
    [Register("android/app/AlertDialog")]
    public class AlertDialog : Dialog
    {
        public const int ThemeTraditional = 1;
        public const int ThemeHoloDark = 2;
        public const int ThemeHoloLight = 3;
        public const int ThemeDeviceDefaultDark = 4;
        public const int ThemeDeviceDefaultLight = 5;

        private readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttonSpecs = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        private readonly Dictionary<int, DialogButton> _buttons = new Dictionary<int, DialogButton>();
        private List<string> _items;
        private IListAdapter _adapter;
        private EventHandler<DialogClickEventArgs> _itemsHandler;
        private EventHandler<DialogMultiChoiceClickEventArgs> _multiHandler;
        private bool[] _checkedItems;
        private TextView _messageView;
        private ListView _listView;

        protected internal AlertDialog(Context context)
            : base(context)
        {
        }

        protected internal AlertDialog(Context context, int themeResId)
            : base(context, themeResId)
        {
        }

        protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public string Message { get; private set; }
        public View CustomView { get; private set; }
        public int IconId { get; private set; }
        public bool IsSingleChoice { get; private set; }
        public bool IsMultiChoice { get; private set; }
        public int CheckedItem { get; private set; } = -1;

        /// <summary>The item texts (SetItems, SetAdapter, single/multi choice), or an empty list.</summary>
        public IReadOnlyList<string> Items => _items?.ToList() ?? (IReadOnlyList<string>)new string[0];

        public IReadOnlyList<bool> CheckedItems => _checkedItems?.ToList() ?? (IReadOnlyList<bool>)new bool[0];

        /// <summary>The button texts by which (DialogInterface.ButtonPositive/-Negative/-Neutral).</summary>
        public IReadOnlyDictionary<int, string> Buttons => _buttonSpecs.ToDictionary(p => p.Key, p => p.Value.Text);

        public string PositiveButtonText => _buttonSpecs.TryGetValue(DialogInterface.ButtonPositive, out var b) ? b.Text : null;
        public string NegativeButtonText => _buttonSpecs.TryGetValue(DialogInterface.ButtonNegative, out var b) ? b.Text : null;
        public string NeutralButtonText => _buttonSpecs.TryGetValue(DialogInterface.ButtonNeutral, out var b) ? b.Text : null;

        public ListView ListView => _listView;

        public void SetMessage(string message)
        {
            Message = message;
            if (_messageView != null) _messageView.Text = message;
        }

        public void SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());

        public void SetView(View view) => CustomView = view;

        public void SetIcon(int resId) => IconId = resId;

        /// <summary>
        /// This stub keeps only the drawable's ResourceId, so a drawable that was not loaded from a
        /// resource gives IconId 0 and no icon. Android shows the given drawable itself.
        /// </summary>
        public void SetIcon(Drawable icon) => IconId = icon?.ResourceId ?? 0;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttonSpecs[whichButton] = (text, handler);

        public void SetButton(int whichButton, Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => SetButton(whichButton, text?.ToString(), handler);

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogInterface.ButtonPositive, text, handler);

        internal void SetItemsCore(IEnumerable<string> items, IListAdapter adapter, EventHandler<DialogClickEventArgs> handler, bool singleChoice, int checkedItem)
        {
            _items = items.ToList();
            _adapter = adapter;
            _itemsHandler = handler;
            IsSingleChoice = singleChoice;
            CheckedItem = checkedItem;
        }

        internal void SetMultiChoiceCore(IEnumerable<string> items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
        {
            _items = items.ToList();
            // The caller's checkedItems array is copied, so ChooseItem toggles only the dialog's
            // own copy (read through CheckedItems). Android writes each toggle back into the array
            // the caller passed.
            _checkedItems = checkedItems?.ToArray() ?? new bool[_items.Count];
            _multiHandler = handler;
            IsMultiChoice = true;
        }

        /// <summary>The button (after Show), to which code may attach its own Click handler (then the dialog no longer closes by itself).</summary>
        public Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var button) ? button : null;

        internal override void BuildContent()
        {
            var content = Window.Decor.ContentFrame;
            var column = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            content.AddView(column);
            if (Message != null || CustomView == null && _items == null)
            {
                _messageView = new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message };
                if (Message == null) _messageView.Visibility = ViewStates.Gone;
                column.AddView(_messageView);
            }
            if (_items != null)
            {
                _listView = new ListView(Context) { Id = Android.Resource.Id.List };
                _listView.Adapter = _adapter ?? new ArrayAdapter<string>(Context, Android.Resource.Layout.SelectDialogItem, _items);
                column.AddView(_listView);
            }
            if (CustomView != null)
            {
                if (CustomView.Parent is ViewGroup parent) parent.RemoveView(CustomView);
                var custom = new FrameLayout(Context) { Id = Android.Resource.Id.Custom };
                custom.AddView(CustomView);
                column.AddView(custom);
            }
            foreach (var which in new[] { DialogInterface.ButtonPositive, DialogInterface.ButtonNegative, DialogInterface.ButtonNeutral })
            {
                if (!_buttonSpecs.TryGetValue(which, out var spec)) continue;
                var button = new DialogButton(Context, this, which, spec.Handler)
                {
                    Id = which == DialogInterface.ButtonPositive ? Android.Resource.Id.Button1 : which == DialogInterface.ButtonNegative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3,
                    Text = spec.Text,
                };
                _buttons[which] = button;
                column.AddView(button);
            }
        }

        // ----- what a person does -----

        public bool PressPositive() => PressButton(DialogInterface.ButtonPositive);
        public bool PressNegative() => PressButton(DialogInterface.ButtonNegative);
        public bool PressNeutral() => PressButton(DialogInterface.ButtonNeutral);

        /// <summary>Taps a button of the dialog on screen (its handler runs, then the dialog closes, unless code took the button's clicks).</summary>
        public bool PressButton(int whichButton)
        {
            ActivityHost.Enter();
            if (!IsVisible) throw new InvalidOperationException($"{this} is not on screen.");
            if (!_buttons.TryGetValue(whichButton, out var button)) throw new InvalidOperationException($"{this} has no button {whichButton}.");
            Log.Info("Dialog", $"{this}: button \"{button.Text}\" pressed");
            var result = button.PerformClick();
            ActivityHost.RunPending();
            return result;
        }

        /// <summary>Taps the button with the given text.</summary>
        public bool PressButton(string text)
        {
            var pair = _buttonSpecs.FirstOrDefault(p => p.Value.Text == text);
            if (pair.Value.Text == null) throw new InvalidOperationException($"{this} has no button \"{text}\".");
            return PressButton(pair.Key);
        }

        /// <summary>Taps item <paramref name="which"/>: its handler runs; a plain item list then closes.</summary>
        public void ChooseItem(int which)
        {
            ActivityHost.Enter();
            if (!IsVisible) throw new InvalidOperationException($"{this} is not on screen.");
            if (_items == null) throw new InvalidOperationException($"{this} has no items.");
            if (which < 0 || which >= _items.Count) throw new ArgumentOutOfRangeException(nameof(which), $"{this} has {_items.Count} items.");
            Log.Info("Dialog", $"{this}: item {which} \"{_items[which]}\" chosen");
            if (IsMultiChoice)
            {
                _checkedItems[which] = !_checkedItems[which];
                _multiHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, _checkedItems[which]));
            }
            else if (IsSingleChoice)
            {
                CheckedItem = which;
                _itemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            }
            else
            {
                _itemsHandler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            }
            ActivityHost.RunPending();
        }

        /// <summary>Taps the item with the given text.</summary>
        public void ChooseItem(string text)
        {
            var index = _items?.IndexOf(text) ?? -1;
            if (index < 0) throw new InvalidOperationException($"{this} has no item \"{text}\".");
            ChooseItem(index);
        }

        public override string ToString() => GetType().Name + "{title=\"" + Title + "\"" + (Message != null ? ", message=\"" + Message + "\"" : string.Empty) + "}";

        private sealed class DialogButton : Button
        {
            private readonly AlertDialog _dialog;
            private readonly int _which;
            private readonly EventHandler<DialogClickEventArgs> _handler;

            public DialogButton(Context context, AlertDialog dialog, int which, EventHandler<DialogClickEventArgs> handler)
                : base(context)
            {
                _dialog = dialog;
                _which = which;
                _handler = handler;
            }

            public override bool PerformClick()
            {
                if (HasOnClickListeners)
                {
                    return base.PerformClick();
                }
                _dialog.OnButtonClicked(_which, _handler);
                return true;
            }
        }

        internal virtual void OnButtonClicked(int which, EventHandler<DialogClickEventArgs> handler)
        {
            handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        /// <summary>Builds an AlertDialog; Show() builds and shows it.</summary>
        public class Builder : Java.Lang.Object
        {
            private readonly List<Action<AlertDialog>> _steps = new List<Action<AlertDialog>>();
            private readonly int _theme;

            public Builder(Context context)
                : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                Context = context;
                _theme = themeResId;
            }

            public Context Context { get; }

            private Builder Step(Action<AlertDialog> step)
            {
                _steps.Add(step);
                return this;
            }

            private string Text(int resId) => Context.GetString(resId);

            public Builder SetTitle(string title) => Step(d => d.SetTitle(title));
            public Builder SetTitle(int titleId) { var t = Text(titleId); return Step(d => d.SetTitle(t)); }
            public Builder SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());
            /// <summary>
            /// Here the view is dropped and the builder returned unchanged. Android instead shows
            /// customTitleView in place of the title.
            /// </summary>
            public Builder SetCustomTitle(View customTitleView) => this;
            public Builder SetMessage(string message) => Step(d => d.SetMessage(message));
            public Builder SetMessage(int messageId) { var m = Text(messageId); return Step(d => d.SetMessage(m)); }
            public Builder SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());
            public Builder SetIcon(int iconId) => Step(d => d.SetIcon(iconId));
            public Builder SetIcon(Drawable icon) => Step(d => d.SetIcon(icon));
            /// <summary>
            /// attrId is passed on as if it were a drawable resource id. Android instead resolves
            /// the theme attribute to the drawable resource it points at and uses that.
            /// </summary>
            public Builder SetIconAttribute(int attrId) => Step(d => d.SetIcon(attrId));
            public Builder SetView(View view) => Step(d => d.SetView(view));
            public Builder SetView(int layoutResId) => Step(d => d.SetView(LayoutInflater.From(Context).Inflate(layoutResId, null)));
            public Builder SetCancelable(bool cancelable) => Step(d => d.SetCancelable(cancelable));
            public Builder SetInverseBackgroundForced(bool useInverseBackground) => this;
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => Step(d => d.SetOnCancelListener(listener));
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => Step(d => d.SetOnDismissListener(listener));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogInterface.ButtonPositive, text, handler));
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);
            public Builder SetPositiveButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(text?.ToString(), handler);
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton(text, Wrap(listener));
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) => SetPositiveButton(Text(textId), Wrap(listener));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogInterface.ButtonNegative, text, handler));
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);
            public Builder SetNegativeButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(text?.ToString(), handler);
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton(text, Wrap(listener));
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) => SetNegativeButton(Text(textId), Wrap(listener));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogInterface.ButtonNeutral, text, handler));
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);
            public Builder SetNeutralButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(text?.ToString(), handler);
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetNeutralButton(text, Wrap(listener));
            public Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) => SetNeutralButton(Text(textId), Wrap(listener));

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { var copy = items.ToArray(); return Step(d => d.SetItemsCore(copy, null, handler, false, -1)); }
            public Builder SetItems(Java.Lang.ICharSequence[] items, EventHandler<DialogClickEventArgs> handler) => SetItems(items.Select(i => i?.ToString()).ToArray(), handler);
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(Context.Resources.GetStringArray(itemsId), handler);
            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => SetItems(items, Wrap(listener));

            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetItemsCore(TextsOf(adapter), adapter, handler, false, -1));
            public Builder SetAdapter(IListAdapter adapter, IDialogInterfaceOnClickListener listener) => SetAdapter(adapter, Wrap(listener));

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { var copy = items.ToArray(); return Step(d => d.SetItemsCore(copy, null, handler, true, checkedItem)); }
            public Builder SetSingleChoiceItems(Java.Lang.ICharSequence[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(items.Select(i => i?.ToString()).ToArray(), checkedItem, handler);
            public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) => SetSingleChoiceItems(Context.Resources.GetStringArray(itemsId), checkedItem, handler);
            public Builder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetItemsCore(TextsOf(adapter), adapter, handler, true, checkedItem));

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) { var copy = items.ToArray(); return Step(d => d.SetMultiChoiceCore(copy, checkedItems, handler)); }
            public Builder SetMultiChoiceItems(int itemsId, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) => SetMultiChoiceItems(Context.Resources.GetStringArray(itemsId), checkedItems, handler);

            private static string[] TextsOf(IListAdapter adapter) => Enumerable.Range(0, adapter.Count).Select(i => AdapterText.Of(adapter, i)).ToArray();

            private static EventHandler<DialogClickEventArgs> Wrap(IDialogInterfaceOnClickListener listener)
            {
                return listener == null ? (EventHandler<DialogClickEventArgs>)null : (s, e) => listener.OnClick((IDialogInterface)s, e.Which);
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(Context, _theme);
                foreach (var step in _steps) step(dialog);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    [Register("android/app/ProgressDialog")]
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }

        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public int SecondaryProgress { get; set; }
        public bool Indeterminate { get; set; }
        public ProgressDialogStyle Style { get; private set; }

        /// <summary>
        /// No progress bar is built in this stub, so Style, Progress and Max only change the text
        /// from ToString (for example " 30/100" when Horizontal). On Android they drive the
        /// progress bar on screen.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
        public void IncrementProgressBy(int diff) => Progress += diff;
        public void IncrementSecondaryProgressBy(int diff) => SecondaryProgress += diff;
        /// <summary>
        /// These three have empty bodies in this stub, so the drawables and number format are
        /// ignored. Android applies them to the dialog's progress bar and progress text.
        /// </summary>
        public void SetIndeterminateDrawable(Drawable d) { }
        public void SetProgressDrawable(Drawable d) { }
        public void SetProgressNumberFormat(string format) { }

        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Indeterminate = indeterminate;
            dialog.SetCancelable(cancelable);
            dialog.Show();
            return dialog;
        }

        public static ProgressDialog Show(Context context, Java.Lang.ICharSequence title, Java.Lang.ICharSequence message, bool indeterminate, bool cancelable)
            => Show(context, title?.ToString(), message?.ToString(), indeterminate, cancelable);

        public override string ToString() => base.ToString() + (Style == ProgressDialogStyle.Horizontal ? $" {Progress}/{Max}" : string.Empty);
    }

    /// <summary>A date dialog; the host sets DatePicker (UpdateDate, month zero-based) and presses positive, which calls OnDateSet.</summary>
    [Register("android/app/DatePickerDialog")]
    public class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener _listener;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, null, year, monthOfYear, dayOfMonth)
        {
            if (callBack != null) DateSet += callBack;
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
            : this(context, 0, listener, year, month, dayOfMonth)
        {
        }

        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : base(context, themeResId)
        {
            _listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.Init(year, monthOfYear, dayOfMonth, null);
            SetView(DatePicker);
            SetButton(DialogInterface.ButtonPositive, context.GetString(Android.Resource.String.Ok), (EventHandler<DialogClickEventArgs>)null);
            SetButton(DialogInterface.ButtonNegative, context.GetString(Android.Resource.String.Cancel), (EventHandler<DialogClickEventArgs>)null);
            SetTitle(new DateTime(year, monthOfYear + 1, dayOfMonth).ToLongDateString());
        }

        public DatePicker DatePicker { get; }

        public event EventHandler<DateSetEventArgs> DateSet;

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        internal override void OnButtonClicked(int which, EventHandler<DialogClickEventArgs> handler)
        {
            if (which == DialogInterface.ButtonPositive)
            {
                _listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
                DateSet?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
                Dismiss();
            }
            else
            {
                Cancel();
            }
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                View = view;
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>A fragment showing a dialog: Show(manager, tag) adds it; its dialog (OnCreateDialog) shows when it starts.</summary>
    [Register("android/app/DialogFragment")]
    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;

        /// <summary>
        /// Empty body in this stub, so style and theme never reach the dialog from OnCreateDialog.
        /// Android stores them and uses them for the dialog's theme and window features, such as
        /// StyleNoTitle removing the title.
        /// </summary>
        public void SetStyle(int style, int theme) { }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Dismiss()
        {
            // Here the fragment is removed only through OnDismiss, when a created dialog is
            // dismissed. Before PerformCreateView has made Dialog, this call does nothing.
            // Android's DialogFragment.dismiss also removes the fragment from its manager in that
            // case.
            Dialog?.Dismiss();
        }

        public void DismissAllowingStateLoss() => Dismiss();

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (FragmentManager != null && IsAdded)
            {
                FragmentManager.BeginTransaction().Remove(this).Commit();
            }
        }

        public virtual void OnCancel(IDialogInterface dialog) { }

        internal override View PerformCreateView(LayoutInflater inflater, ViewGroup container)
        {
            if (!ShowsDialog) return base.PerformCreateView(inflater, container);
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.SetOnDismissListener(this);
            Dialog.SetOnCancelListener(this);
            var view = OnCreateView(inflater, null, null);
            if (view != null) Dialog.SetContentView(view);
            return null;
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            Dialog?.Show();
        }

        internal override void PerformStop()
        {
            Dialog?.Hide();
            base.PerformStop();
        }
    }
}
