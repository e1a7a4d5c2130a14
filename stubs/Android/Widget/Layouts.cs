// Stand-in for Android's layouts and simple widgets: LinearLayout, RelativeLayout, FrameLayout, ScrollView, TableLayout, ImageView, ProgressBar, NumberPicker, DatePicker... (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    [Register("android/widget/FrameLayout")]
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Foreground { get; set; }
        public bool MeasureAllChildren { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    [Register("android/widget/LinearLayout")]
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public float WeightSum { get; set; }
        public bool BaselineAligned { get; set; } = true;
        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        /// <summary>
        /// Unlike Android, which replaces only the horizontal bits of the gravity, this stub ORs
        /// the new flags in, so an earlier horizontal gravity stays set alongside the new one.
        /// </summary>
        public void SetHorizontalGravity(GravityFlags gravity) => Gravity |= gravity;
        /// <summary>
        /// As with the horizontal setter, the vertical flags are ORed in here, while Android clears
        /// the old vertical bits before setting the new ones.
        /// </summary>
        public void SetVerticalGravity(GravityFlags gravity) => Gravity |= gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignBaseline = 4,
        AlignLeft = 5,
        AlignTop = 6,
        AlignRight = 7,
        AlignBottom = 8,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    [Register("android/widget/RelativeLayout")]
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// This stub ignores the gravity and stores nothing, unlike Android's RelativeLayout, which
        /// keeps it and uses it to place the children as a group.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
            public void AddRule(LayoutRules verb, int anchor) => _rules[verb] = anchor;
            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);
        }
    }

    [Register("android/widget/GridLayout")]
    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context) { }
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
    }

    [Register("android/widget/TableLayout")]
    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        protected TableLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool StretchAllColumns { get; set; }
        public bool ShrinkAllColumns { get; set; }
        /// <summary>
        /// The column setters here have empty bodies, unlike Android, which records the
        /// stretchable, shrinkable and collapsed state per column and uses it in layout.
        /// </summary>
        public void SetColumnStretchable(int columnIndex, bool isStretchable) { }
        public void SetColumnShrinkable(int columnIndex, bool isShrinkable) { }
        public void SetColumnCollapsed(int columnIndex, bool isCollapsed) { }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
        }
    }

    [Register("android/widget/TableRow")]
    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected TableRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public View GetVirtualChildAt(int i) => GetChildAt(i);
        public int VirtualChildCount => ChildCount;

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams() : base(MatchParent, WrapContent) { }
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
            public LayoutParams(int column) : base(MatchParent, WrapContent) { Column = column; }
            public int Column { get; set; }
            public int Span { get; set; } = 1;
        }
    }

    [Register("android/widget/ScrollView")]
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        /// <summary>
        /// This stub always returns true and does not scroll, unlike Android, which scrolls to the
        /// top or bottom edge and reports whether that moved anything.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        /// <summary>
        /// Android animates the move, but this stub jumps straight to the target through ScrollTo.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
    }

    [Register("android/widget/HorizontalScrollView")]
    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool FillViewport { get; set; }
        /// <summary>
        /// As in ScrollView here, this stub returns true without scrolling, unlike Android's
        /// HorizontalScrollView.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) => true;
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    [Register("android/widget/Space")]
    public sealed class Space : View
    {
        public Space(Context context) : base(context) { }
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Shows a picture; keeps what was set (bitmap, resource id, drawable, uri) for the host to read.</summary>
    [Register("android/widget/ImageView")]
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public int ImageResourceId { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }
        public ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;
        public bool AdjustViewBounds { get; set; }
        public int MaxHeight { get; set; }
        public int MaxWidth { get; set; }

        public virtual void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
            ImageResourceId = 0;
            ImageUri = null;
            Drawable = bm == null ? null : new BitmapDrawable(Context?.Resources, bm);
        }

        public virtual void SetImageResource(int resId)
        {
            ImageResourceId = resId;
            ImageBitmap = null;
            ImageUri = null;
            Drawable = resId == 0 ? null : new Drawable { ResourceId = resId };
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageBitmap = (drawable as BitmapDrawable)?.Bitmap;
            ImageResourceId = drawable?.ResourceId ?? 0;
            ImageUri = null;
        }

        public virtual void SetImageURI(Android.Net.Uri uri)
        {
            ImageUri = uri;
            ImageResourceId = 0;
            var path = Android.Net.Uri.ToFilePath(uri);
            ImageBitmap = path == null ? null : BitmapFactory.DecodeFile(path);
            Drawable = ImageBitmap == null ? null : new BitmapDrawable(Context?.Resources, ImageBitmap);
        }

        public void SetScaleType(ScaleType scaleType) => ImageScaleType = scaleType;
        /// <summary>
        /// The color filter is dropped in this stub, unlike Android, which applies it to the
        /// drawable.
        /// </summary>
        public void SetColorFilter(Color color) { }
        public void ClearColorFilter() { }
        public void SetAdjustViewBounds(bool adjust) => AdjustViewBounds = adjust;
        public void SetMaxHeight(int maxHeight) => MaxHeight = maxHeight;
        public void SetMaxWidth(int maxWidth) => MaxWidth = maxWidth;

        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string _name;
            private ScaleType(string name) { _name = name; }
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
            public static readonly ScaleType FitStart = new ScaleType("FIT_START");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public override string ToString() => _name;
        }
    }

    [Register("android/widget/ImageButton")]
    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("android/widget/ProgressBar")]
    public class ProgressBar : View
    {
        private int _progress;

        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Lowering Max here leaves Progress above the new maximum until Progress is next set,
        /// unlike Android, whose SetMax pulls the current progress down to the new max.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Min { get; set; }
        public bool Indeterminate { get; set; }
        /// <summary>
        /// Android clamps secondary progress to the range; this stub stores any value, including
        /// through IncrementSecondaryProgressBy.
        /// </summary>
        public int SecondaryProgress { get; set; }
        public Drawable ProgressDrawable { get; set; }
        public Drawable IndeterminateDrawable { get; set; }

        public virtual int Progress
        {
            get => _progress;
            // Android ignores progress changes while the bar is indeterminate, but this setter
            // applies them regardless of Indeterminate.
            set
            {
                var clamped = Math.Max(Min, Math.Min(Max, value));
                if (clamped == _progress) return;
                _progress = clamped;
                OnProgressChanged(clamped);
            }
        }

        internal virtual void OnProgressChanged(int progress) { }

        public void IncrementProgressBy(int diff) => Progress += diff;
        public void IncrementSecondaryProgressBy(int diff) => SecondaryProgress += diff;
    }

    [Register("android/widget/SeekBar")]
    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void OnProgressChanged(int progress) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, false));

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    [Register("android/widget/RatingBar")]
    public class RatingBar : ProgressBar
    {
        public RatingBar(Context context) : base(context) { }
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// In this stub Rating is a separate stored value; in Android it is derived from and
        /// written through Progress.
        /// </summary>
        public float Rating { get; set; }
        public int NumStars { get; set; } = 5;
        public float StepSize { get; set; } = 0.5f;
    }

    /// <summary>
    /// Picks a number between MinValue and MaxValue. Setting Value from code does not raise
    /// ValueChanged (as on a device); <see cref="PickValue"/> does what a user's scroll does.
    /// </summary>
    [Register("android/widget/NumberPicker")]
    public class NumberPicker : LinearLayout
    {
        private int _value;
        private int _min;
        private int _max;
        private string[] _displayed;
        private IOnValueChangeListener _listener;

        public NumberPicker(Context context) : base(context) { Orientation = Orientation.Vertical; }
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
        public NumberPicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Orientation = Orientation.Vertical; }
        protected NumberPicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public bool WrapSelectorWheel { get; set; } = true;

        public int Value
        {
            get => _value;
            // This setter always clamps to the min–max range. Android wraps an out-of-range value
            // around the range when WrapSelectorWheel is in effect. For example, with min 0, max 9
            // and a value of 12, this stub gives 9.
            set => _value = Math.Max(_min, Math.Min(_max, value));
        }

        public int MinValue
        {
            get => _min;
            set
            {
                if (value < 0) throw new ArgumentException("minValue must be >= 0");
                _min = value;
                if (_value < _min) _value = _min;
            }
        }

        public int MaxValue
        {
            get => _max;
            set
            {
                if (value < 0) throw new ArgumentException("maxValue must be >= 0");
                _max = value;
                if (_value > _max) _value = _max;
            }
        }

        public void SetDisplayedValues(string[] displayedValues) => _displayed = displayedValues;
        public string[] GetDisplayedValues() => _displayed;
        public void SetOnValueChangedListener(IOnValueChangeListener listener) => _listener = listener;
        /// <summary>
        /// The formatter is ignored in this stub, so it never shapes displayed text as it does in
        /// Android.
        /// </summary>
        public void SetFormatter(IFormatter formatter) { }

        /// <summary>Changes the value as a user does, raising ValueChanged (old, new) when it changes.</summary>
        public void PickValue(int value)
        {
            var old = _value;
            Value = value;
            if (old == _value) return;
            ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, _value));
            _listener?.OnValueChange(this, old, _value);
        }

        public interface IOnValueChangeListener
        {
            void OnValueChange(NumberPicker picker, int oldVal, int newVal);
        }

        public interface IFormatter
        {
            string Format(int value);
        }

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    /// <summary>Picks a date (month is zero-based, as on a device); UpdateDate raises DateChanged.</summary>
    [Register("android/widget/DatePicker")]
    public class DatePicker : FrameLayout
    {
        private IOnDateChangedListener _listener;

        public DatePicker(Context context) : base(context) => SetToday();
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) => SetToday();
        protected DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => SetToday();

        private void SetToday()
        {
            var today = System.DateTime.Today;
            Year = today.Year;
            Month = today.Month - 1;
            DayOfMonth = today.Day;
        }

        public event EventHandler<DateChangedEventArgs> DateChanged;

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        /// <summary>
        /// MinDate and MaxDate are only stored here; UpdateDate and Init do not keep the date
        /// inside them as Android does.
        /// </summary>
        public long MinDate { get; set; }
        public long MaxDate { get; set; }
        public bool CalendarViewShown { get; set; }
        public bool SpinnersShown { get; set; } = true;
        public System.DateTime DateTime => new System.DateTime(Year, Month + 1, DayOfMonth);

        public void Init(int year, int monthOfYear, int dayOfMonth, IOnDateChangedListener onDateChangedListener)
        {
            Year = year;
            Month = monthOfYear;
            DayOfMonth = dayOfMonth;
            _listener = onDateChangedListener;
        }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            if (year == Year && month == Month && dayOfMonth == DayOfMonth) return;
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
            DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
            _listener?.OnDateChanged(this, year, month, dayOfMonth);
        }

        public interface IOnDateChangedListener
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }
    }

    [Register("android/widget/TimePicker")]
    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public int Hour { get; private set; } = System.DateTime.Now.Hour;
        public int Minute { get; private set; } = System.DateTime.Now.Minute;
        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView.BooleanValue();

        public void SetTime(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(hour, minute));
        }

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    [Register("android/widget/ViewAnimator")]
    public class ViewAnimator : FrameLayout
    {
        public ViewAnimator(Context context) : base(context) { }
        public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public int DisplayedChild { get; set; }
        public View CurrentView => GetChildAt(DisplayedChild);
        /// <summary>
        /// Android wraps from the last child back to the first; this stub stops at the last. With
        /// no children, ChildCount - 1 makes DisplayedChild -1.
        /// </summary>
        public void ShowNext() => DisplayedChild = Math.Min(ChildCount - 1, DisplayedChild + 1);
        /// <summary>
        /// Android wraps from the first child to the last; this stub stops at 0.
        /// </summary>
        public void ShowPrevious() => DisplayedChild = Math.Max(0, DisplayedChild - 1);
    }

    [Register("android/widget/ViewFlipper")]
    public class ViewFlipper : ViewAnimator
    {
        public ViewFlipper(Context context) : base(context) { }
        public ViewFlipper(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/ViewSwitcher")]
    public class ViewSwitcher : ViewAnimator
    {
        public ViewSwitcher(Context context) : base(context) { }
        public ViewSwitcher(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
