using System;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore.Platform;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class SurveyDataYesNoViewModel : SurveyDataBaseViewModel
	{
		public SurveyDataYesNoViewModel(SurveyData surveyData) : base(surveyData)
		{
			// The capacity of two is only a hint, and the list grows to hold all three responses.
			Responses = new List<QuestionResponseViewModel>(2);

			Responses.Add(new QuestionResponseViewModel
			{
				Score = -2,
				Name = "-"
			});

			Responses.Add(new QuestionResponseViewModel
			{
				Score = 2,
				Name = AppResources.Yes
			});

			Responses.Add(new QuestionResponseViewModel
			{
				Score = 1,
				Name = AppResources.No
			});

			// The "-" placeholder, score -2, stays selected when nothing matches.
			ResponseSelected = Responses[0];

			foreach (var response in Responses)
			{
				// Matches on the stored ValueId score or on the response name ignoring case. Text
				// must not be null, or ToUpper throws.
				if (this.ValueId == response.Score || this.Text.ToUpper() == response.Name.ToUpper())
				{
					this.ResponseSelected = response;
					break;
				}
			}
		}

		/// <summary>
		/// The yes/no answers; the same list as ResponseOptions.
		/// </summary>
		public List<QuestionResponseViewModel> Responses
		{
			get { return ResponseOptions; }
			set { ResponseOptions = value; }
		}

		/// <summary>
		/// The answer shown as picked. Setting it only selects; storing an answer goes through
		/// Response, which writes Text and ValueId.
		/// </summary>
		public QuestionResponseViewModel ResponseSelected
		{
			get { return _response; }
			set
			{
				_response = value;
				RaisePropertyChanged(() => ResponseSelected);
			}
		}
	}
}
