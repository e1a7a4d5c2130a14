/*
 * Sets a TextView's text colour from a bound MvxColor by converting its ARGB value to an Android
 * Color. Setup registers it under the TextColor binding name.
 */
using System;
using Android.Widget;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    public class TextColorBinding : MvxAndroidTargetBinding
    {
        private readonly TextView _textView;

        public TextColorBinding(TextView textView)
            : base(textView)
        {
            _textView = textView;
        }

        protected override void SetValueImpl(object target, object value)
        {
            // A null value leaves the text colour as it is. Any other value must be an MvxColor,
            // or the cast throws.
            if (value == null) return;
            var color = (Cirrious.CrossCore.UI.MvxColor)value;
            var colorActual = new Android.Graphics.Color(color.ARGB);
            ((TextView)target).SetTextColor(colorActual);
        }

        public override Type TargetType
        {
            get { return typeof(Android.Graphics.Color); }
        }

        public override MvxBindingMode DefaultMode
        {
            // OneWay by default, so the colour follows later source changes, unlike the OneTime
            // background binding.
            get { return MvxBindingMode.OneWay; }
        }
    }
}
