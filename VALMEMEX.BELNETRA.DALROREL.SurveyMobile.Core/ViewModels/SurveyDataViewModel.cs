/*
 * Wraps one SurveyData record for binding to a survey form input, with a subclass for each prompt
 * type. Text and ValueId read and write the record directly, so edits change the SurveyData object
 * itself and set Modified. Setting Response copies the chosen option's Name into Text and a number
 * into ValueId: Score in the base class, Id in the dropdown subclass. The dropdown builds its
 * options from the record's SurveyDataTypeId and preselects the one that matches.
 */
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public abstract class SurveyDataBaseViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		protected SurveyData _surveyData;
		protected bool _modified;
		protected int? _valueId;
		protected string _text;
		protected QuestionResponseViewModel _response;

		protected List<QuestionResponseViewModel> _responses;

		public SurveyDataBaseViewModel(SurveyData surveyData)
		{
			_surveyData = surveyData;
			_modified = false;
			// Copies of the values at construction time. The ValueId and Text properties go to
			// _surveyData instead.
			_valueId = surveyData.ValueId;
			_text = surveyData.Text;
		}

		public SurveyData SurveyData
		{
			get { return _surveyData; }
		}

		public int SurveyDataId
		{
			get { return _surveyData.SurveyDataId; }
		}

		public Guid? SurveyDataGuid
		{
			get
			{
				if (_surveyData == null)
				{
					return null;
				}
				return _surveyData.Guid;
			}
		}

		public int PromptTypeId
		{
			get { return _surveyData.PromptTypeId; }
		}

		public string SurveyDataLabel
		{
			get
			{
				// Any UI culture whose name starts with "nl", such as "nl-BE", shows Translation.
				// Every other culture shows Name.
				if (System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower().StartsWith("nl"))
				{
					return _surveyData.Translation;
				}
				else
				{
					return _surveyData.Name;
				}
			}
		}

		public SurveyDataPromptType PromptType
		{
			// A plain cast, so a prompt type id with no named enum member still converts without
			// error.
			get { return (SurveyDataPromptType)_surveyData.PromptTypeId; }
		}

		public bool Modified
		{
			get { return _modified; }
			set
			{
				_modified = value;
				RaisePropertyChanged(() => Modified);
			}
		}

		public int? ValueId
		{
			get { return _surveyData.ValueId; }
			set
			{
				_surveyData.ValueId = value;
				// Any write marks the wrapper as modified, even when the new value equals the old
				// one.
				this.Modified = true;
				RaisePropertyChanged(() => ValueId);
			}
		}

		public string Text
		{
			get { return _surveyData.Text; }
			set
			{
				_surveyData.Text = value;
				this.Modified = true;
				RaisePropertyChanged(() => Text);
			}
		}

		public override string ToString()
		{
			return this.SurveyDataLabel;
		}

		public List<QuestionResponseViewModel> ResponseOptions
		{
			get { return _responses; }
			set
			{
				_responses = value;
				this.RaisePropertyChanged(() => ResponseOptions);
			}
		}

		public QuestionResponseViewModel Response
		{
			get { return _response; }
			set
			{
				_response = value;
				// Reads the assigned option's members, so it expects a non-null value. The base
				// version stores Score as the ValueId.
				this.Text = _response.Name;
				this.ValueId = _response.Score;
				this.RaisePropertyChanged(() => Response);
			}
		}
	}

	#region SurveyData (P: D) DropDown

	public class SurveyDataDropDownViewModel : SurveyDataBaseViewModel
	{
		/// <summary>
		/// These hide the base fields of the same names. The new ResponseOptions and Response
		/// members below use these, and the base ones stay unused through this type.
		/// </summary>
		private List<SurveyDataTypeResponseViewModel> _responses;
		private SurveyDataTypeResponseViewModel _response;

		public SurveyDataDropDownViewModel(SurveyData surveyData, ISurveyDataService surveyDataService)
			: base(surveyData)
		{
			_responses = Mapper.Map<List<SurveyDataTypeResponse>, List<SurveyDataTypeResponseViewModel>>(surveyDataService.GetSurveyDataTypeResponses(surveyData.SurveyDataTypeId));
			// A placeholder with Id 0 and Name " - " goes first and is the default selection.
			_responses.Insert(0, new SurveyDataTypeResponseViewModel() { Id = 0, Name = " - " });
			_response = _responses.Where(x => x.Id == 0).FirstOrDefault();
			// The first option whose Id equals ValueId or whose Name equals Text is selected. A
			// ValueId of 0 therefore picks the placeholder. With ValueId null and Text "Yes", the
			// option named "Yes" is picked.
			foreach (var r in _responses)
			{
				if (r.Id == surveyData.ValueId || r.Name == surveyData.Text)
				{
					_response = r;
					break;
				}
			}
		}

		public new List<SurveyDataTypeResponseViewModel> ResponseOptions
		{
			get { return _responses; }
			set
			{
				_responses = value;
				this.RaisePropertyChanged(() => ResponseOptions);
			}
		}

		public new SurveyDataTypeResponseViewModel Response
		{
			get { return _response; }
			set { 
				_response = value;
				this.Text = _response.Name;
				// Stores the option's Id, not a score.
				this.ValueId = _response.Id;
				this.RaisePropertyChanged(() => Response);
			}
		}
	}

	#endregion
	#region SurveyDataSubHeading

	public class SurveyDataSubHeadingViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataSubHeadingViewModel(SurveyData surveyData) : base(surveyData) { }
	}
	#endregion SurveyDataSubHeading

	public class SurveyDataTextAreaViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataTextAreaViewModel(SurveyData surveyData) : base(surveyData) { }
	}

	public class SurveyDataDatePickerViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataDatePickerViewModel(SurveyData surveyData) : base(surveyData) { }
	}

	public class SurveyDataTextBoxViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataTextBoxViewModel(SurveyData surveyData) : base(surveyData) { }
	}

	public class SurveyDataUnknownViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataUnknownViewModel(SurveyData surveyData) : base(surveyData) { }

		public string UnknownProp
		{
			// Shows the raw prompt type id for a record with no matching subclass.
			get { return this._surveyData.PromptTypeId.ToString(); }
		}

	}

	/// <summary>
	/// One dropdown option. ToString returns Name so list controls show the option's label.
	/// </summary>
	public class SurveyDataTypeResponseViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		// Need this otherwise the spinner will show a weirdo
		public override string ToString()
		{
			return Name;
		}
	}

}
