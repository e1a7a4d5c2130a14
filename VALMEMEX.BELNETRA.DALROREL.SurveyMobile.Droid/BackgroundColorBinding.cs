/*
 * Binds a view-model MvxColor to an Android view's background. It converts the colour's ARGB value
 * to an Android Color and applies it to the view. Setup registers it under the BackgroundColor
 * binding name.
 */
using Android.Views;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;
using System;
using Android.Graphics;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    public class BackgroundColorBinding : MvxAndroidTargetBinding
    {
        public BackgroundColorBinding(View targetObject)
            : base(targetObject)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            // A null value leaves the background as it is. Any other value must be an MvxColor, or
            // the cast throws.
            if (value != null)
            {
                var color = (MvxColor)value;
                var colorActual = new Color(color.ARGB);
                ((View)target).SetBackgroundColor(colorActual);
            }
        }

        public override Type TargetType
        {
            get
            {
                return typeof(Color);
            }
        }

        public override MvxBindingMode DefaultMode
        {
            get
            {
                // OneTime by default, so the colour is applied when the binding is set up and not
                // on later source changes.
                return MvxBindingMode.OneTime;
            }
        }
    }
}
