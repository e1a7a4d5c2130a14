/*
 * Represents one survey-and-site row in a list. It holds plain data plus derived display strings,
 * a lock icon name and a selection flag. CanCheckOut and CanPartialCheckOut are derived from
 * Locked and DisciplineId, and LockImage picks an icon from those two. Rows sort by ProjectCode
 * through CompareTo.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using System.Collections.Generic;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class SurveyAndSiteViewModel : MvxViewModel, IComparable<SurveyAndSiteViewModel>
    {
        public int Id { get; set;}

        public int ModuleId { get; set;}

        public string ModuleShortCode { get; set;}

        public int DisciplineId { get; set; }

		public string ProjectCode { get; set;}

		public Guid SiteGuid { get; set;}

		public string SiteName { get; set;}

		public int SiteId { get; set; }

		public DateTime AssessmentDate { get; set;}

		public bool Locked { get; set;}

        public bool InvalidSite { get; set; }

        public int NullAssetsExist { get; set; }

        public bool SiteLocked { get; set; }


        public List<string> FilesAlreadyOnDevice { get; set;}

		public string Folder { get; set;}

		private bool _selected;
		
		public override string ToString()
		{
			return string.Format("{0} - {1}", SiteName, ProjectCode);
		}

		public string SurveyDirectory
		{
			get
			{
				// For example, ProjectCode "ABC001-01" and Id 7 give "ABC001-01_7".
				return ProjectCode+"_"+Id.ToString();
			}
		}

		public bool CanCheckOut
		{
			get
			{
				return !Locked;
			}
		}

		public bool CanPartialCheckOut
		{
			get
			{
                //Special case for discipline Geophysical Survey(1) and Geochem(2)
				return DisciplineId == 1 || DisciplineId == 2 ? false :  !Locked;
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				// Notifies only on a real change, so repeated sets with the same value raise
				// nothing.
				if (_selected != value)
				{
					_selected = value;
					RaisePropertyChanged("Selected");
				}
			}
		}

		public string ProjectCodeAndDate
		{ // format: ABC001-01 - 04 Oct 2013

			get { return string.Format("{0} - {1}", ProjectCode, AssessmentDate.ToString("dd MMM yyyy"));}
		}

        public string ModuleProjectCodeAndDate
        { // format: ModuleShortCode - ABC001-01 - 04 Oct 2013

            get
            {
                // Without a module code, this falls back to the plain project-and-date text.
                if (string.IsNullOrEmpty(ModuleShortCode))
                    return ProjectCodeAndDate;
                else
                    return string.Format("{0} - {1} - {2}", ModuleShortCode, ProjectCode, AssessmentDate.ToString("dd MMM yyyy"));
            }
        }
        public string LockImage
		{
			get
			{
				// Unlocked rows give lock_open. A locked row also makes CanPartialCheckOut false,
				// so it gives lock_closed.
				if (CanCheckOut)
					return "res:lock_open";
				else
					if (CanPartialCheckOut)
						return "res:lock_partial";
					else
						return "res:lock_closed";
			}
		}

		public System.Windows.Input.ICommand SurveySelectedCommand
		{
			get
			{
				_surveySelectedCommand = _surveySelectedCommand ?? new MvxCommand(OnSurveySelected);
				return _surveySelectedCommand;
			}
		}
        private MvxCommand _surveySelectedCommand;


		public int CompareTo(SurveyAndSiteViewModel other)
		{
			// Uses the culture-aware string comparison and throws if this row's ProjectCode is
			// null.
			return this.ProjectCode.CompareTo(other.ProjectCode);
		}

        public void OnSurveySelected()
        { 
        }
    }
}
