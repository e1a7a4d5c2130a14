/*
 * Wraps an Asset within a Survey for display in a list. It provides a location path label, a sort
 * key, assessment count text and the asset type name. AssetLocationAndIdentifier and AssetOrder
 * are computed together by UpdateIdentifierAndOrder, which walks the survey's location tree upward
 * from the asset's location until it reaches CurrentViewLocationGuid or the root. Results are
 * cached once they are non-empty, so Asset, Survey and CurrentViewLocationGuid should be set
 * before either label is first read.
 */
using CoreData = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
  using System;

  using Cirrious.CrossCore.Core;
  using Cirrious.MvvmCross.Plugins.Messenger;
  using Cirrious.MvvmCross.ViewModels;

  using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
  using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
  using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
  public class SurveyAssetViewModel : MvxViewModel, IComparable<SurveyAssetViewModel>
  {
		public Asset Asset { get; set; }

		public Survey Survey { get; set; }

		public Guid CurrentViewLocationGuid { get; set; }
    
		private string _assetLocationAndIdentifier = string.Empty;
    
		private string _assetOrder = string.Empty;
    
		private void UpdateIdentifierAndOrder()
		{
			// Returning here leaves both caches empty, so the next read tries again.
			if (Survey == null || Asset == null)
				return;
      
			LocationTreeNode currentLocationNode = Survey.GetSurveyLocationNodeByLocationGuid(Asset.LocationGuid);

			_assetLocationAndIdentifier = String.IsNullOrEmpty(Asset.AssetIdentifier) ? Resx.AppResources.Unknown : Asset.AssetIdentifier;

			_assetOrder = String.IsNullOrEmpty(Asset.AssetIdentifier) ? Resx.AppResources.Unknown : Asset.AssetIdentifier;

			// Example: asset "P1" sits in Room (order 3) under Floor (order 12), with the view at
			// Floor. One pass gives "Room/P1" and "0003P1", then Floor matches and the loop stops,
			// so the viewed location itself is never included.
			while (currentLocationNode.Location.Guid != this.CurrentViewLocationGuid)
			{
				_assetLocationAndIdentifier = string.Format("{0}/{1}",currentLocationNode.Location.Name,_assetLocationAndIdentifier);

				// Zero-padding to four digits keeps orders up to 9999 sorting in numeric order
				// when the keys are compared as strings.
				_assetOrder = string.Format("{0}{1}", currentLocationNode.Location.Order.ToString("0000"), _assetOrder);

				// Stops at the root even if the view location was never met.
				if (currentLocationNode.Parent == null)
					break;

				currentLocationNode = currentLocationNode.Parent;
			}

			RaisePropertyChanged(() => this.AssetLocationAndIdentifier);
			RaisePropertyChanged(() => this.AssetOrder);
		}

		public string AssessmentCount
		{
			get
			{
				// Adds AssessmentCountMultiple as the second format argument unless the count is
				// exactly one.
				if (Asset.Assessments == null)
					return String.Empty;
				else
					return String.Format(AppResources.AssessmentCount,
						                 Asset.Assessments.Count,
						                 Asset.Assessments.Count == 1 ? string.Empty : AppResources.AssessmentCountMultiple);
			}
		}

		public string AssetType
		{
			get
			{
				// Loads the type on demand; if it is still null afterwards, an empty string is
				// shown.
				if (Asset.AssetType == null)
					Asset.LoadAssetType();

				if (Asset.AssetType == null)
					return string.Empty;
				else
					return Asset.AssetType.Name;
			}
		}

		public string AssetLocationAndIdentifier
		{
			get
			{
				// An empty string doubles as the "not yet computed" marker.
				if (_assetLocationAndIdentifier == string.Empty)
					UpdateIdentifierAndOrder();

				return _assetLocationAndIdentifier;
			}
		}

		public string AssetOrder
		{
			get
			{
				if (_assetOrder == string.Empty)
					UpdateIdentifierAndOrder();
				
				return _assetOrder;
			}
		}
        int IComparable<SurveyAssetViewModel>.CompareTo(SurveyAssetViewModel other)
		{
			// Explicit implementation, so it is reached only through
			// IComparable<SurveyAssetViewModel>, such as a list sort, and compares the padded
			// order keys.
			return this.AssetOrder.CompareTo(other.AssetOrder);
		}
  }
}
