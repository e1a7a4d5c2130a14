// Replacement for MvvmCross 3's MvxNotifyPropertyChanged: INotifyPropertyChanged by name or by property expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(PropertyName(property));
        }

        public void RaisePropertyChanged(string whichProperty)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        /// <summary>
        /// PropertyChanged is raised on the calling thread here, whereas MvvmCross's
        /// MvxNotifyPropertyChanged by default marshals it to the UI thread through the main-thread
        /// dispatcher.
        /// </summary>
        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, changedArgs);
        }

        /// <summary>Tells listeners that every property may have changed (empty property name).</summary>
        protected void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        private static string PropertyName<T>(Expression<Func<T>> property)
        {
            Expression body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null)
                body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property, as in () => Name.", "property");
            return member.Member.Name;
        }
    }
}
