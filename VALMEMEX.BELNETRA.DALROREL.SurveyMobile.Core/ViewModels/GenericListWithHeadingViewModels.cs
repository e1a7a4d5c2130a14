/*
 * Defines small view models for list rows. HeadingViewModel builds a section heading from an
 * AssessmentType, and optionally from an Assessment as well, and adds a question count and an
 * error marker to the name. QuestionResponseViewModel and UserListItemViewModel pair a value with
 * a display name, and their ToString returns that name.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class HeadingViewModel : MvxViewModel   
	{
		private string _sectionName;
        private Assessment _assessment;
        private AssessmentType _assessmentType;
	    private bool _selected;
        private string _headingNameColor;
	    private int _totalQuestions;
	    private int _unAnsweredQuestions;
        /// <summary>
        /// isValid starts false, so any heading with questions shows the error marker until IsValid
        /// is set to true.
        /// </summary>
        private bool isValid = false;

        /// <summary>
        /// Built this way, the heading takes its type from the assessment, and the location and id
        /// properties become available.
        /// </summary>
        public HeadingViewModel(Assessment heading)
		{
            _assessment = heading;
            _assessmentType = heading.AssessmentType;
		}
        /// <summary>
        /// Built from a type alone, AssessmentId and AssessmentGuid return null, and the location
        /// properties need the assessment-based constructor.
        /// </summary>
        public HeadingViewModel(AssessmentType heading)
        {
            _assessment = null;
            _assessmentType = heading;
        }

        public int? AssessmentId
        {
            get
            {
                return _assessment != null && _assessment.AssessmentId != null ? new int?(_assessment.AssessmentId.Value) : null;
            }
        }

        public Guid? AssessmentGuid
        {
            get
            {                    
                return _assessment != null ? new Guid?(_assessment.Guid) : null;
            }
        }

        public bool IsValid
        {
            get
            {
                return isValid;
            }

            set
            {
                if (isValid != value)
                {
                    isValid = value;
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }

        public int AssessmentTypeId
        {
            get
            {
                return _assessmentType.Id;
            }
        }

        public string HeadingName
        {
            get
            {
                if (TotalQuestions > 0)
                {
                    // The answered count is the total minus the unanswered questions. For example,
                    // type "Roof" with 5 questions and 2 unanswered gives "Roof (3/5)", plus the
                    // bracketed error text while IsValid is false.
                    var text = string.Format("{0} ({1}/{2})", _assessmentType.Name, TotalQuestions - UnAnsweredQuestions, TotalQuestions);

                    if (!IsValid)
                    {
                        text += " [" + VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx.AppResources.HasErrors + "]";
                    }

                    return text;
                }
                    // With no questions, the name is shown without counts or an error marker.
                    return _assessmentType.Name;
            }
        }

        public Guid HeadingLocationGuid
        {
            get { return _assessment.LocationGuid; }
        }

        public string HeadingLocation
        {
            get
            {
                return _assessment.LocationName;
            }           
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    RaisePropertyChanged("Selected");
                }
            }
        }

        public string SectionName
        {
            get { return _sectionName; }
            set
            {
                if (_sectionName != value)
                {
                    _sectionName = value;
                    RaisePropertyChanged("SectionName");
                }
            }
        }
		
		/// <summary>
		/// TotalQuestions and UnAnsweredQuestions raise no change notification, and IsValid
		/// notifies only itself, so HeadingName is not re-read automatically when any of them
		/// changes.
		/// </summary>
		public int TotalQuestions
        {
            get { return _totalQuestions; }
            set { _totalQuestions = value; }
        }

        public int UnAnsweredQuestions
        {
            get { return _unAnsweredQuestions; }
            set { _unAnsweredQuestions = value; }
        }

        public override string ToString()
        {
            return HeadingName;
        }
	}
	
	public class QuestionResponseViewModel : MvxViewModel
    {
        public int Score { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class UserListItemViewModel : MvxViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
