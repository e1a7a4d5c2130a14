/*
 * Wraps one corrective task as a list row. The row exposes the task's name and a click command
 * that passes the task to whoever subscribed to ItemClicked.
 */
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Android.Graphics;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class CorrectiveTaskRowViewModel : MvxViewModel
    {
        private Models.CorrectiveTask _corrective;
        public Models.CorrectiveTask Corrective
        {
            get { return _corrective; }
            set { _corrective = value; }
        }

        private MvxCommand _selectFailureClicked;

        public delegate void ItemClickHandler(object sender, Models.CorrectiveTask corrective);
        public event ItemClickHandler ItemClicked;

        public CorrectiveTaskRowViewModel(Models.CorrectiveTask corrective)
        {
            _corrective = corrective;
        }
                
        public string Name
        {
            get { return _corrective.Name; }
        }
        
        public ICommand CorrectiveClicked
        {
            get
            {
                _selectFailureClicked = _selectFailureClicked ?? new MvxCommand(
                    () =>
                    {
                        // The event is invoked directly, so a handler must be subscribed before
                        // the command runs.
                        ItemClicked(this, this.Corrective);
                    });
                return _selectFailureClicked;
            }
        }
    }
}
