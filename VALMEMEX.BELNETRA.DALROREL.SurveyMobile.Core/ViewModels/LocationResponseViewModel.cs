using System;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// One location offered in a drop-down (the heading screens' location picker).
	/// </summary>
	public class LocationResponseViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }

		// The spinner shows ToString
		public override string ToString()
		{
			return Name;
		}
	}
}
