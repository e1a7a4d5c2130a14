/*
 * Binds plain Android views to an in-memory Source through MvxBinder and checks each direction of
 * the data flow inside one started app session: text both ways, a command gated by CanExecute, a
 * list refilled from a collection, the Visibility converter, a registered TextColor target, and
 * the warning raised for a missing source path. All the views share one Source, so later bindings
 * see values set by earlier steps.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Xunit;

namespace SurveyMobile.Tests
{
    /// <summary>The binding rules that every screen rests on, on views of the started app.</summary>
    public class BindingTests
    {
        /// <summary>
        /// Binding source for every view below; each settable property except Command raises a
        /// change notification, so bound views refresh when it is set.
        /// </summary>
        private sealed class Source : MvxNotifyPropertyChanged
        {
            private string _text;
            private bool _shown;
            private MvxColor _colour;

            public string Text { get { return _text; } set { _text = value; RaisePropertyChanged(() => Text); } }
            public bool Shown { get { return _shown; } set { _shown = value; RaisePropertyChanged(() => Shown); } }
            public MvxColor Colour { get { return _colour; } set { _colour = value; RaisePropertyChanged(() => Colour); } }
            /// <summary>
            /// Starts with one entry, so a list bound to it already has a first row before the test
            /// adds a second.
            /// </summary>
            public ObservableCollection<string> Items { get; } = new ObservableCollection<string> { "first" };
            public ICommand Command { get; set; }
        }

        [Fact]
        public void BoundViewsFollowTheSourceAndSendTheUsersEditsBack()
        {
            using (var app = AppSession.Start())
            {
                var context = app.Current;
                var source = new Source { Text = "one" };

                // Text is two-way on an edit field.
                var field = new EditText(context);
                MvxBinder.Bind(field, source, "Text", "Text", null);
                Assert.Equal("one", field.Text);
                source.Text = "two";
                Assert.Equal("two", field.Text);
                field.Text = "typed";
                Assert.Equal("typed", source.Text);

                // A tap runs the command only while it can execute.
                var runs = 0;
                var allowed = false;
                // Command raises no change notification, so it is assigned before the button is
                // bound. The first click comes while allowed is false and is ignored; the second
                // runs it, leaving runs at 1.
                source.Command = new MvxCommand(() => runs++, () => allowed);
                var button = new Button(context);
                MvxBinder.Bind(button, source, "Click", "Command", null);
                button.PerformClick();
                allowed = true;
                button.PerformClick();
                Assert.Equal(1, runs);

                // A list fills again when its collection changes.
                var list = new MvxListView(context, null);
                MvxBinder.Bind(list, source, "ItemsSource", "Items", null);
                source.Items.Add("second");
                // Each list row is read as a ViewGroup whose first child is the TextView holding
                // the item.
                Assert.Equal(new[] { "first", "second" }, list.ItemViews.Select(row => ((TextView)((ViewGroup)row).GetChildAt(0)).Text));

                // The Visibility converter: false is Gone, true Visible.
                MvxBinder.Bind(button, source, "Visibility", "Visibility", "Visibility");
                MvxBinder.Bind(list, source, "Visibility", "Shown", "Visibility");
                Assert.Equal(ViewStates.Gone, list.Visibility);
                source.Shown = true;
                Assert.Equal(ViewStates.Visible, list.Visibility);

                // TextColor is a target binding that the app's Setup registers.
                var label = new TextView(context);
                MvxBinder.Bind(label, source, "TextColor", "Colour", null);
                source.Colour = new MvxColor(255, 0, 0);
                // The colour arrives as an Android packed ARGB int; the hex literal is above
                // int.MaxValue, so the cast needs unchecked.
                Assert.Equal(unchecked((int)0xFFFF0000), label.CurrentTextColor);

                // A path that the source lacks is reported.
                Assert.Single(app.BindingWarnings, w => w.Contains("Visibility"));
            }
        }
    }
}
