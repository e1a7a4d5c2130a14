/*
 * Event argument types that carry results and data for location adding, assessments, checkout
 * progress, device check-in, gallery taps, client and survey loading, and error lists. Each type
 * only holds the values its raiser sets.
 */
using System.Collections.Generic;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using System;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class AddLocationsErrorEvent : EventArgs
	{
		public string BuildingName { get; set; }
		public string FloorName { get; set; }
		public string RoomName { get; set; }
		public List<string> Errors { get; set; }

		/// <summary>
		/// Errors starts as an empty list, so a raiser can add messages without checking for null.
		/// </summary>
		public AddLocationsErrorEvent()
		{
			Errors = new List<string>();
		}
	}

	public class AssetAssessmentAddedEvent : EventArgs
	{
		public Assessment Assessment { get; set; }
		public AssessmentType AssessmentType { get; set; }
		public AssetAssessmentAddedEvent(Assessment assessment, AssessmentType assessmentType)
		{
			Assessment = assessment;
			AssessmentType = assessmentType;
		}
	}

	// When a checkout has progress updates
	public class CheckoutProgressEventArgs : EventArgs
	{
		/// <summary>
		/// The setters are private, so the checkout progress values cannot change after the
		/// constructor sets them.
		/// </summary>
		public CheckoutStage Stage { get; private set; }
		public bool Success { get; private set; }
		public string Message { get; private set; }

		public CheckoutProgressEventArgs(CheckoutStage stage, bool success, string message)
		{
			Stage = stage;
			Success = success;
			Message = message;
		}
	}
	// When got DeviceCheckIn from server
	public class DeviceCheckEventArgs : EventArgs
	{
		/// <summary>
		/// Unlike the other result arguments, these properties can be set after construction, so a
		/// raiser can fill them in one at a time.
		/// </summary>
		public bool Success { get; set; }
		public int DeviceId { get; set; }
		public bool IsAllowed { get; set; }
		public string Message { get; set; }
	}
	// When a Items is clicked
	public class GalleryItemClickEventArgs : EventArgs
	{
		public SurveyGalleryDocumentAssign Assign { get; set; }
		public Document Document { get; set; }

		public GalleryItemClickEventArgs(SurveyGalleryDocumentAssign assign, Document document)
		{
			Assign = assign;
			Document = document;
		}
	}

	// When got clients
	public class GotClientsEventArgs : EventArgs
	{
		public List<ClientDTO> Clients { get; private set; }
		public bool Success { get; private set; }
		public string Message { get; private set; }

		public GotClientsEventArgs(IEnumerable<ClientDTO> clients, bool success, string message)
		{
			// ToList copies the sequence into a new list, so later changes to the source are not
			// seen here. A null clients argument throws ArgumentNullException.
			Clients = clients.ToList();
			Success = success;
			Message = message;
		}
	}

	// When got Surveys
	public class GotSurveysEventArgs : EventArgs
	{
		public List<Survey> Surveys { get; private set; }
		public bool Success { get; private set; }
		public string Message { get; private set; }

		public GotSurveysEventArgs(IEnumerable<Survey> surveys, bool success, string message)
		{
			// This is the same copy as in GotClientsEventArgs, and a null surveys argument also
			// throws ArgumentNullException.
			Surveys = surveys.ToList();
			Success = success;
			Message = message;
		}
	}

	// When something requires a list of errors
	public class ErrorListEventArgs : EventArgs
	{
		public List<string> Errors { get; set; }

		/// <summary>
		/// Errors starts empty, so a handler can read Count or add entries without checking for
		/// null.
		/// </summary>
		public ErrorListEventArgs()
		{
			Errors = new List<string>();
		}
	}
}
