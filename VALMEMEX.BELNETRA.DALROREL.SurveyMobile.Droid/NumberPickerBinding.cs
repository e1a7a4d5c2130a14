/*
 * MvvmCross pushes view-model numbers in through SetValueImpl, and after SubscribeToEvents each
 * change the user makes on the picker is fired back as an int until Dispose unhooks the handler.
 */
using System;
using Android.Widget;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Target;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid
{
    /// <summary>
    /// Two-way binding of a NumberPicker's Value: the view model's number sets the picker, and the
    /// user's pick goes back to the view model.
    /// </summary>
    public class NumberPickerBinding : MvxAndroidTargetBinding
    {
        private readonly NumberPicker _numberPicker;

        public NumberPickerBinding(NumberPicker numberPicker)
            : base(numberPicker)
        {
            _numberPicker = numberPicker;
        }

        /// <summary>
        /// Convert.ToInt32 takes any convertible number or numeric string, so a long or decimal
        /// source still sets the picker; a null value becomes 0.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((NumberPicker)target).Value = Convert.ToInt32(value);
        }

        public override void SubscribeToEvents()
        {
            _numberPicker.ValueChanged += NumberPickerValueChanged;
        }

        private void NumberPickerValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            FireValueChanged(_numberPicker.Value);
        }

        public override Type TargetType
        {
            get { return typeof(int); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Only on an explicit dispose, since managed objects must not be touched from a
                // finalizer; this stops the picker from firing values into a disposed binding.
                _numberPicker.ValueChanged -= NumberPickerValueChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
