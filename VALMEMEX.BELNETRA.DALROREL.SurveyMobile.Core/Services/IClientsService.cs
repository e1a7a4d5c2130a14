/*
 * Declares a void request for clients with surveys for the assessor from the central database,
 * paired with success and failure handlers that receive a GetClientsForAssessorResponse.
 */
using System;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public interface IClientsService
    {
        void GetClientsWithSurveysForAssessorFromCentralDb();
        void OnGotClientsFailure(GetClientsForAssessorResponse response, Exception ex);
        void OnGotClientsSuccess(GetClientsForAssessorResponse response);
    }
}
