/*
 * Wraps a Failure for list display, reading its guid and description on each access.
 */
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class FailureListItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Every property reads straight from this wrapped object, so a null failure makes those
        /// properties throw.
        /// </summary>
        private Failure _failure;
        public FailureListItemViewModel(Failure failure) {
            _failure = failure;
        }

        public Guid FailureGuid
        {
            get { return _failure.Guid; }
        }

        public String DisplayName
        {
            get { return _failure.Description; }
        }

        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
