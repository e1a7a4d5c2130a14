// Stand-in for Android.Views.View and ViewGroup: ids, visibility, events, the view tree and FindViewById (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        AfterDescendants = 262144,
        BlockDescendants = 393216,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestLayout();
    }

    public interface IOnClickListener
    {
        void OnClick(View v);
    }

    public interface IOnLongClickListener
    {
        bool OnLongClick(View v);
    }

    public interface IOnCreateContextMenuListener
    {
        void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo);
    }

    public interface IOnFocusChangeListener
    {
        void OnFocusChange(View v, bool hasFocus);
    }

    public interface IOnTouchListener
    {
        bool OnTouch(View v, MotionEvent e);
    }

    public interface IOnKeyListener
    {
        bool OnKey(View v, Keycode keyCode, KeyEvent e);
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
        public float X { get; set; }
        public float Y { get; set; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent { Action = action, X = x, Y = y };
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Enter = 66,
        Del = 67,
        Menu = 82,
        Search = 84,
        Tab = 61,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    /// <summary>A view of the stand-in UI tree; events fire when the host or the code acts on it.</summary>
    [Register("android/view/View")]
    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Focus is held in one static field for the whole process, so focusing a view in one
        /// window takes it away from every other window; Android keeps a focused view per window.
        /// </summary>
        private static View _focused;
        private readonly Dictionary<int, Java.Lang.Object> _keyedTags = new Dictionary<int, Java.Lang.Object>();
        private ViewStates _visibility = ViewStates.Visible;
        private bool _enabled = true;
        private IOnClickListener _clickListener;
        private IOnLongClickListener _longClickListener;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
            Attributes = attrs;
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; private set; }

        /// <summary>The XML attributes the view was inflated from (null for views made in code).</summary>
        public IAttributeSet Attributes { get; internal set; }

        public virtual int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public Java.Lang.ICharSequence ContentDescriptionFormatted { get; set; }
        public string ContentDescription { get => ContentDescriptionFormatted?.ToString(); set => ContentDescriptionFormatted = value == null ? null : new Java.Lang.String(value); }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; } = true;
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Pressed { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int MinimumWidth { get; private set; }
        public int MinimumHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool KeepScreenOn { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        /// <summary>
        /// Width is the fixed width from the layout parameters, or 0 for MatchParent, WrapContent
        /// or no parameters; on Android it is the size the view got in its last layout pass.
        /// </summary>
        public virtual int Width => LayoutParameters?.Width > 0 ? LayoutParameters.Width : 0;
        public virtual int Height => LayoutParameters?.Height > 0 ? LayoutParameters.Height : 0;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;
        /// <summary>
        /// Left and Top are always 0 in this stub, whereas Android gives the position set by the
        /// parent's layout.
        /// </summary>
        public int Left => 0;
        public int Top => 0;
        public int Right => Width;
        public int Bottom => Height;

        /// <summary>The background last set (drawable, resource id or color); the color as ARGB in BackgroundColor.</summary>
        public Drawable Background { get; private set; }
        public int BackgroundResourceId { get; private set; }
        public int? BackgroundColor { get; private set; }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value) return;
                _visibility = value;
                // Only this view hears the change; Android also passes the visibility change down
                // to every descendant.
                OnVisibilityChanged(this, value);
            }
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>True when this view and all its parents are visible.</summary>
        public bool IsShown
        {
            get
            {
                // A view with no parent counts as shown here; on Android isShown returns false for
                // a view that is not attached to a window.
                for (var v = this; v != null; v = v.Parent as View)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                }
                return true;
            }
        }

        public bool IsFocused => _focused == this;
        public bool HasFocus => _focused != null && (_focused == this || (this is ViewGroup g && g.IsAncestorOf(_focused)));
        public bool IsAttachedToWindow => RootView is DecorView;
        public bool IsInEditMode => false;

        internal static View FocusedView => _focused;

        public View RootView
        {
            get
            {
                var v = this;
                while (v.Parent is View p) v = p;
                return v;
            }
        }

        public Android.OS.IBinder WindowToken => IsAttachedToWindow ? Binder.Token : null;
        public Android.OS.IBinder ApplicationWindowToken => WindowToken;

        /// <summary>Who builds this view's context menu (set by RegisterForContextMenu).</summary>
        internal IOnCreateContextMenuListener ContextMenuListener { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<CreateContextMenuEventArgs> ContextMenuCreated;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler ViewAttachedToWindow;
        public event EventHandler ViewDetachedFromWindow;

        /// <summary>True when something listens for clicks (a Click handler or a click listener).</summary>
        public bool HasOnClickListeners => Click != null || _clickListener != null;

        public void SetOnClickListener(IOnClickListener listener)
        {
            _clickListener = listener;
            Clickable = true;
        }

        public void SetOnLongClickListener(IOnLongClickListener listener)
        {
            _longClickListener = listener;
            LongClickable = true;
        }

        public void SetOnCreateContextMenuListener(IOnCreateContextMenuListener listener)
        {
            ContextMenuListener = listener;
            LongClickable = true;
        }

        /// <summary>Fires the click (as a tap does): the Click handlers and the click listener; false when nobody listens.</summary>
        public virtual bool PerformClick()
        {
            var handlers = Click;
            var listener = _clickListener;
            if (handlers == null && listener == null)
            {
                return false;
            }
            handlers?.Invoke(this, EventArgs.Empty);
            listener?.OnClick(this);
            return true;
        }

        public virtual bool CallOnClick() => PerformClick();

        public virtual bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            if (LongClick != null)
            {
                LongClick(this, args);
                if (args.Handled) return true;
            }
            if (_longClickListener != null && _longClickListener.OnLongClick(this))
            {
                return true;
            }
            return Android.App.ActivityHost.OpenContextMenu(this, -1) != null;
        }

        public bool ShowContextMenu() => Android.App.ActivityHost.OpenContextMenu(this, -1) != null;

        internal void RaiseContextMenuCreated(IContextMenu menu, IContextMenuContextMenuInfo info)
        {
            ContextMenuCreated?.Invoke(this, new CreateContextMenuEventArgs(menu, this, info));
        }

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(false, e);
            Touch?.Invoke(this, args);
            return args.Handled;
        }

        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            var args = new KeyEventArgs(false, e.KeyCode, e);
            KeyPress?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>Gives this view the focus (if focusable), raising FocusChange on the old and the new view.</summary>
        public bool RequestFocus()
        {
            // Only this view's own visibility is checked; Android also refuses focus when the view
            // is disabled, when an ancestor is hidden, or when an ancestor blocks descendant
            // focus.
            if (!Focusable || Visibility != ViewStates.Visible) return false;
            var old = _focused;
            if (old == this) return true;
            _focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();

        public void ClearFocus()
        {
            if (_focused != this) return;
            _focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public View FindFocus() => HasFocus ? _focused : null;

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View
        {
            var view = FindViewById(id);
            if (view == null) return null;
            if (view is T typed) return typed;
            throw new InvalidCastException($"Unable to convert instance of type '{view.GetType().FullName}' (id 0x{id:x}) to type '{typeof(T).FullName}'.");
        }

        protected internal virtual View FindViewTraversal(int id) => id == Id && id != -1 ? this : null;

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        protected internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

        public Java.Lang.Object GetTag(int key) => _keyedTags.TryGetValue(key, out var value) ? value : null;

        public void SetTag(int key, Java.Lang.Object tag) => _keyedTags[key] = tag;

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundColor = color.ToArgb();
            Background = new ColorDrawable(color);
            BackgroundResourceId = 0;
        }

        public virtual void SetBackgroundResource(int resid)
        {
            BackgroundResourceId = resid;
            BackgroundColor = null;
            Background = resid == 0 ? null : new Drawable { ResourceId = resid };
        }

        public void SetBackgroundDrawable(Drawable d)
        {
            Background = d;
            BackgroundColor = (d as ColorDrawable)?.Color.ToArgb();
            BackgroundResourceId = 0;
        }

        public void SetBackground(Drawable d) => SetBackgroundDrawable(d);

        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);

        public void GetWindowVisibleDisplayFrame(Rect outRect)
        {
            var metrics = Context?.Resources?.DisplayMetrics ?? new DisplayMetrics();
            // The frame is the whole display; on Android it leaves out the areas covered by system
            // decorations such as the status bar.
            outRect.Set(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        public void GetLocationOnScreen(int[] location)
        {
            // The location is always (0, 0) in this stub, rather than the view's laid-out position
            // on screen.
            location[0] = 0;
            location[1] = 0;
        }

        public void GetLocationInWindow(int[] location) => GetLocationOnScreen(location);

        /// <summary>
        /// Invalidate, layout requests and Measure do nothing here, and OnMeasure, OnLayout and
        /// OnDraw are never called by this stub's layout pass.
        /// </summary>
        public virtual void Invalidate() { }
        public void PostInvalidate() { }
        public virtual void RequestLayout() { }
        public void ForceLayout() { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
        /// <summary>
        /// LayoutChange fires on every Layout call with the given bounds, even when they match the
        /// old ones, and OnLayout is not called; Android calls layout-change listeners only when
        /// the bounds change.
        /// </summary>
        public void Layout(int l, int t, int r, int b) { LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b)); }
        public void BringToFront() { }
        public void SetLayerType(LayerType layerType, Android.Graphics.Paint paint) { }
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;
        public void PlaySoundEffect(SoundEffects soundConstant) { }

        /// <summary>Runs the action on the UI queue (as View.post does).</summary>
        public bool Post(Action action)
        {
            Android.App.ActivityHost.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis) => new Handler().PostDelayed(action, delayMillis);

        /// <summary>
        /// Nothing is removed here, so an action already posted still runs; Android drops the
        /// pending callback.
        /// </summary>
        public bool RemoveCallbacks(Action action) => true;

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void StartAnimation(Android.Views.Animations.Animation animation) { }

        public void ClearAnimation() { }

        protected virtual void OnFinishInflate() { }

        internal void FinishInflate() => OnFinishInflate();

        protected virtual void OnAttachedToWindow() => ViewAttachedToWindow?.Invoke(this, EventArgs.Empty);

        protected virtual void OnDetachedFromWindow() => ViewDetachedFromWindow?.Invoke(this, EventArgs.Empty);

        internal virtual void DispatchAttached(bool attached)
        {
            if (attached) OnAttachedToWindow();
            else OnDetachedFromWindow();
        }

        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        protected virtual void OnDraw(Canvas canvas) { }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        /// <summary>
        /// The given size is discarded; MeasuredWidth and MeasuredHeight keep following Width and
        /// Height.
        /// </summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

        public override string ToString()
        {
            var name = Id != -1 && Android.Content.AppState.Current != null && Android.Content.AppState.Current.Table.TryGetName(Id, out _, out var n) ? " app:id/" + n : string.Empty;
            return GetType().FullName + "{" + name + "}";
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class CreateContextMenuEventArgs : EventArgs
        {
            public CreateContextMenuEventArgs(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { Menu = menu; V = v; MenuInfo = menuInfo; }
            public IContextMenu Menu { get; }
            public View V { get; }
            public IContextMenuContextMenuInfo MenuInfo { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
        }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size | (int)mode;
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
    }

    public enum SoundEffects
    {
        Click = 0,
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        internal ViewPropertyAnimator(View view) { _view = view; }
        public ViewPropertyAnimator Alpha(float value) { _view.Alpha = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { _view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { _view.TranslationY = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        /// <summary>
        /// The end action runs at once, when it is set, rather than when the animation ends; the
        /// values set above also take effect at once, and the duration is ignored.
        /// </summary>
        public ViewPropertyAnimator WithEndAction(Action action) { action?.Invoke(); return this; }
        public void Start() { }
        public void Cancel() { }
    }

    /// <summary>A view holding children.</summary>
    [Register("android/view/ViewGroup")]
    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        IViewParent IViewParent.Parent => Parent;

        public int ChildCount => _children.Count;
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public int IndexOfChild(View child) => _children.IndexOf(child);

        /// <summary>The children, in order (a host-side convenience).</summary>
        public IReadOnlyList<View> Children => _children.ToList();

        internal bool IsAncestorOf(View view)
        {
            for (var p = view?.Parent; p != null; p = (p as View)?.Parent)
            {
                if (p == this) return true;
            }
            return false;
        }

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            // An index past the end is treated as append here, whereas Android's ViewGroup throws
            // IndexOutOfBoundsException for it.
            if (index < 0 || index > _children.Count) _children.Add(child);
            else _children.Insert(index, child);
            child.Parent = this;
            if (IsAttachedToWindow) child.DispatchAttached(true);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, index);
        }

        public void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0) RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            var attached = IsAttachedToWindow;
            _children.RemoveAt(index);
            child.Parent = null;
            if (attached) child.DispatchAttached(false);
            ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, child));
        }

        public void RemoveViewInLayout(View view) => RemoveView(view);

        public void RemoveViews(int start, int count)
        {
            for (var i = 0; i < count; i++) RemoveViewAt(start);
        }

        public virtual void RemoveAllViews()
        {
            while (_children.Count > 0) RemoveViewAt(_children.Count - 1);
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        public void UpdateViewLayout(View view, LayoutParams @params) => view.LayoutParameters = @params;

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var child in _children.ToList()) child.DispatchAttached(attached);
        }

        protected internal override View FindViewTraversal(int id)
        {
            if (id == Id && id != -1) return this;
            foreach (var child in _children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        protected internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            if (tag != null && tag.Equals(Tag)) return this;
            foreach (var child in _children)
            {
                var found = child.FindViewWithTagTraversal(tag);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>All views below this one, depth first (a host-side convenience).</summary>
        public IEnumerable<View> Descendants()
        {
            foreach (var child in _children.ToList())
            {
                yield return child;
                if (child is ViewGroup group)
                {
                    foreach (var d in group.Descendants()) yield return d;
                }
            }
        }

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>
            /// The attributes are not read, so every inflated view gets WrapContent for both sides;
            /// Android reads layout_width and layout_height and throws when they are missing.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : this(WrapContent, WrapContent)
            {
            }

            public LayoutParams(LayoutParams source)
                : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; }
            public View Child { get; }
        }

        public class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; }
            public View Child { get; }
        }
    }

    public interface IViewManager
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    /// <summary>The root of a window: holds the title view (android:id/title) and the content frame (android:id/content).</summary>
    public sealed class DecorView : Android.Widget.FrameLayout
    {
        internal DecorView(Context context)
            : base(context)
        {
            TitleView = new Android.Widget.TextView(context) { Id = Android.Resource.Id.Title };
            ContentFrame = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            var column = new Android.Widget.LinearLayout(context) { Orientation = Android.Widget.Orientation.Vertical };
            column.AddView(TitleView);
            column.AddView(ContentFrame);
            AddView(column);
        }

        public Android.Widget.TextView TitleView { get; }
        public Android.Widget.FrameLayout ContentFrame { get; }
    }

    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
        Secure = 8192,
        DimBehind = 2,
        NotFocusable = 8,
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        LeftIcon = 3,
        RightIcon = 4,
        IndeterminateProgress = 5,
        ContextMenu = 6,
        CustomTitle = 7,
        ActionBar = 8,
        ActionBarOverlay = 9,
        ActionModeOverlay = 10,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    /// <summary>The window of an activity or a dialog.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new DecorView(context);
        }

        public Context Context { get; }
        public View DecorView { get; }
        internal DecorView Decor => (DecorView)DecorView;
        public View CurrentFocus => View.FocusedView != null && Decor.IsAncestorOf(View.FocusedView) ? View.FocusedView : null;
        public int LayoutWidth { get; private set; } = ViewGroup.LayoutParams.MatchParent;
        public int LayoutHeight { get; private set; } = ViewGroup.LayoutParams.MatchParent;
        public SoftInput SoftInputMode { get; private set; }
        public WindowManagerFlags Flags { get; private set; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public void SetLayout(int width, int height)
        {
            LayoutWidth = width;
            LayoutHeight = height;
        }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetTitle(Java.Lang.ICharSequence title) => Decor.TitleView.Text = title?.ToString();
        public void SetBackgroundDrawable(Drawable drawable) => DecorView.SetBackgroundDrawable(drawable);
        public void SetBackgroundDrawableResource(int resId) => DecorView.SetBackgroundResource(resId);
        /// <summary>
        /// SetGravity does nothing here, and RequestFeature reports success for every feature
        /// without applying it; on Android it returns whether the feature is supported and throws
        /// once content has been set.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }
        public bool RequestFeature(WindowFeatures featureId) => true;
        public View FindViewById(int id) => DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public SoftInput SoftInputMode { get; set; }
    }

    internal sealed class Binder : Java.Lang.Object, Android.OS.IBinder
    {
        /// <summary>
        /// Every attached view in every window shares this one token, whereas Android gives each
        /// window its own token.
        /// </summary>
        public static readonly Binder Token = new Binder();
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// The resource id is ignored here and an empty Animation with a duration of 0 comes back,
        /// instead of one loaded from the animation XML.
        /// </summary>
        public static Animation LoadAnimation(Android.Content.Context context, int id) => new Animation();
    }
}
