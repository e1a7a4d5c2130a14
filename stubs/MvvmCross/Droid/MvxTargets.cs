// Replacement for MvvmCross 3's built-in Android target bindings (not served by NuGet): the targets
// that the layouts bind with their own behaviour (two-way text, checked and selected item, click).
// Other targets are bound through the public property of the view of that name.
using System;
using System.Reflection;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.Views;

namespace Cirrious.MvvmCross.Binding.Droid.Target
{
    /// <summary>Registers the built-in target bindings; the app's setup adds its own after them.</summary>
    public static class MvxAndroidTargetBindings
    {
        public static void Fill(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterFactory(new MvxCustomBindingFactory<EditText>("Text", view => new MvxEditTextTextTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvxSpinner>("SelectedItem", view => new MvxSelectedItemTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvxListView>("SelectedItem", view => new MvxSelectedItemTargetBinding(view)));
        }
    }

    /// <summary>One-way binding onto a public property of the view (Text of a TextView, Enabled, ItemsSource, ItemClick ...).</summary>
    public class MvxPropertyTargetBinding : MvxAndroidTargetBinding
    {
        private readonly PropertyInfo _property;

        public MvxPropertyTargetBinding(object target, PropertyInfo property)
            : base(target)
        {
            _property = property;
        }

        public override Type TargetType => _property.PropertyType;

        protected override void SetValueImpl(object target, object value)
        {
            object converted;
            if (MvxBinder.TryConvert(value, _property.PropertyType, out converted))
            {
                _property.SetValue(target, converted);
            }
            else
            {
                MvxTrace.TaggedWarning(MvxBinder.Tag, "Unable to set {0} of {1} to {2}", _property.Name, target.GetType().Name, value);
            }
        }
    }

    /// <summary>Two-way text of an edit field: what the user types goes back to the source.</summary>
    public class MvxEditTextTextTargetBinding : MvxAndroidTargetBinding
    {
        private readonly EditText _view;

        public MvxEditTextTextTargetBinding(EditText view)
            : base(view)
        {
            _view = view;
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var text = value?.ToString() ?? string.Empty;
            if (_view.Text != text)
            {
                _view.Text = text;
            }
        }

        public override void SubscribeToEvents()
        {
            _view.AfterTextChanged += OnAfterTextChanged;
        }

        private void OnAfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            FireValueChanged(_view.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            _view.AfterTextChanged -= OnAfterTextChanged;
        }
    }

    /// <summary>A tap on the view runs the bound command, when it can execute.</summary>
    public class MvxViewClickBinding : MvxAndroidTargetBinding
    {
        private readonly View _view;
        private ICommand _command;

        public MvxViewClickBinding(View view)
            : base(view)
        {
            _view = view;
            _view.Click += OnClick;
        }

        public override Type TargetType => typeof(ICommand);

        protected override void SetValueImpl(object target, object value)
        {
            _command = value as ICommand;
        }

        private void OnClick(object sender, EventArgs e)
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            _view.Click -= OnClick;
        }
    }

    /// <summary>Two-way checked state of a check box or switch.</summary>
    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        private readonly CompoundButton _view;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view)
            : base(view)
        {
            _view = view;
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var isChecked = value is bool b && b;
            if (_view.Checked != isChecked)
            {
                _view.Checked = isChecked;
            }
        }

        public override void SubscribeToEvents()
        {
            _view.CheckedChange += OnCheckedChange;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            FireValueChanged(e.IsChecked);
        }

        protected override void Dispose(bool isDisposing)
        {
            _view.CheckedChange -= OnCheckedChange;
        }
    }

    /// <summary>Two-way selected item of a spinner (the picked item) or a list (the tapped row).</summary>
    public class MvxSelectedItemTargetBinding : MvxAndroidTargetBinding
    {
        private readonly IMvxSelectedItemView _view;

        public MvxSelectedItemTargetBinding(IMvxSelectedItemView view)
            : base(view)
        {
            _view = view;
        }

        public override Type TargetType => typeof(object);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            _view.SelectedItem = value;
        }

        public override void SubscribeToEvents()
        {
            _view.SelectedItemChanged += OnSelectedItemChanged;
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            FireValueChanged(_view.SelectedItem);
        }

        protected override void Dispose(bool isDisposing)
        {
            _view.SelectedItemChanged -= OnSelectedItemChanged;
        }
    }
}
