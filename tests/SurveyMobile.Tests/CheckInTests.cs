/*
 * Drives the check-in screen against the running service and checks both sides afterwards: the
 * local repositories through Mvx.Resolve and the service's own records through App.ServiceClient.
 * The helpers move between the survey menu, gallery and check-in screens and must be called from
 * the screen each expects: TakeGalleryPhoto from the survey gallery, returning to the survey menu,
 * which is where OpenCheckIn starts. Check-in and sync run in the background, so the tests wait
 * for the check-in screen to leave ActivityHost.Stack and for CheckInLock.ServiceIsRunning to
 * return to NoSync before reading results.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;

namespace SurveyMobile.Tests
{
    /// <summary>
    /// Check in from SurveyCheckinView. The changed records go to the service in one
    /// SurveyCheckInRequest, the service stores them and unlocks the survey, the local copy is
    /// removed; an error is shown and leaves everything in place.
    /// </summary>
    public class CheckInTests
    {
        /// <summary>Takes a photo in the survey gallery (open) and goes back to the survey menu; gives the photo's document.</summary>
        private static Document TakeGalleryPhoto(AppSession app)
        {
            // The gallery view model is taken before the photo, so the same instance can be
            // searched for the new document after the camera returns.
            var gallery = app.Screen<SurveyGalleryView>().SurveyGalleryViewModel;
            ActivityHost.SelectMenuItem(Resource.Id.surveygalleryview_menu_take_photo);
            PhotoTests.TakePicture(app, 1600, 1200);
            app.Screen<SurveyGalleryView>();
            // Single assumes the gallery holds exactly one New document; a second unsent photo
            // would make it throw.
            var photo = gallery.Documents.Single(d => d.RecordState == RecordState.New);
            ActivityHost.PressBack();
            return photo;
        }

        private static SurveyCheckinView OpenCheckIn(AppSession app)
        {
            app.Screen<SurveyMenuView>();
            app.Tap("CheckInSurveyCommand");
            return app.Screen<SurveyCheckinView>();
        }

        private static bool LockedAtTheService(int surveyId)
        {
            // Reads the lock flag from the service's survey list for client 1 and assessor 1;
            // Single throws if that list lacks the survey.
            var surveys = App.ServiceClient.Post(new GetSurveysForClientAndAssessorRequest { ClientId = 1, AssessorId = 1 });
            return surveys.Surveys.Single(s => s.Id == surveyId).Locked;
        }

        [Fact]
        public void CheckInSendsTheChangesUnlocksTheSurveyAndRemovesTheLocalCopy()
        {
            using (var app = AppSession.Start())
            {
                // The seed cover photo is deleted from the gallery and a new photo is taken.
                var gallery = PhotoTests.OpenSurveyGallery(app);
                ActivityHost.OpenContextMenu(gallery.FindViewById<MvxGridView>(Resource.Id.photo_grid), 0);
                ActivityHost.SelectContextMenuItem(Resource.Id.surveygalleryview_menu_delete);
                var photo = TakeGalleryPhoto(app);
                OpenCheckIn(app);
                // The check-in screen shows its counts as text: one new gallery photo, one deleted
                // gallery photo and one new document.
                Assert.Equal(("1", "1", "1"), (app.Shown("GalleryNew"), app.Shown("GalleryDeleted"), app.Shown("DocumentsNew")));
                // Still locked before the check-in, so the unlock checked at the end comes from
                // the check-in.
                Assert.True(LockedAtTheService(1));

                ActivityHost.SelectMenuItem(Resource.Id.action_checkin);
                // The check-in screen closes when the upload ends; the lock is released
                // separately, so it is awaited on its own below.
                Assert.True(app.Host.WaitFor(() => !ActivityHost.Stack.OfType<SurveyCheckinView>().Any()), "The check-in did not finish");
                Assert.Equal("Done", ActivityHost.LastToast);
                Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The check-in lock was not released");

                // Checked in: the survey and its records are gone from the tablet.
                Assert.Empty(Mvx.Resolve<ISurveyRepository>().GetAll());
                Assert.Empty(Mvx.Resolve<IDocumentService>().GetAll());
                Assert.Empty(Mvx.Resolve<ISurveyGalleryDocumentAssignService>().GetAll());

                // The service holds the photo in the survey's gallery instead of the cover photo, and has
                // unlocked the survey.
                var sent = App.ServiceClient.Post(new DocumentRequest { DocumentGuid = photo.Guid });
                Assert.True(sent.Success);
                Assert.Equal(File.ReadAllBytes(photo.FilePath), sent.Document.DocumentData);
                Assert.False(LockedAtTheService(1));
                var download = App.ServiceClient.Post(new DownloadSurveysRequest { SurveyIds = new[] { 1 } });
                // Only the new photo's Guid is left in the gallery assignments, so the deleted
                // cover photo's assignment was removed at the service.
                Assert.Equal(new[] { photo.Guid }, download.SurveyGalleryDocumentAssigns.Select(a => a.DocumentGuid));
            }
        }

        [Fact]
        public void NewAndEditedRecordsAreStoredAndComeBackCleanOnTheNextCheckOut()
        {
            using (var app = AppSession.Start())
            {
                // One seed failure is edited and one new failure added from the default preset,
                // giving one modified and one new record to send.
                var question = FailureTests.OpenFireDoorQuestion(app);
                var list = FailureTests.OpenFailures(app, question);
                FailureTests.OpenFailure(app, list, FailureTests.SeedFailure);
                app.Type("Failure.Recommendation", "Replace the door leaf");
                app.Tap("SaveCommand");
                app.Screen<FailureListView>();
                ActivityHost.SelectMenuItem(Resource.Id.menu_add);
                app.Screen<FailureEditView>();
                app.Tap("SaveCommand");
                app.Screen<FailureListView>();
                // The new failure is captured now, since the check-in removes the local copy
                // before its Guid and description are compared.
                var newFailure = Mvx.Resolve<IFailureService>().GetAllByAssessmentGuid(FailureTests.FireDoors).Single(f => f.RecordState == RecordState.New);

                ActivityHost.PressBack();
                app.Screen<QuestionsView>();
                ActivityHost.PressBack();
                OpenCheckIn(app);
                // Counts as the check-in screen shows them: new, modified and deleted failures.
                Assert.Equal(("1", "1", "0"), (app.Shown("FailuresNew"), app.Shown("FailuresModified"), app.Shown("FailuresDeleted")));
                ActivityHost.SelectMenuItem(Resource.Id.action_checkin);
                Assert.True(app.Host.WaitFor(() => !ActivityHost.Stack.OfType<SurveyCheckinView>().Any()), "The check-in did not finish");

                app.Screen<SurveysView>();
                app.CheckOut(1);
                var failures = Mvx.Resolve<IFailureService>().GetAllByAssessmentGuid(FailureTests.FireDoors);
                Assert.Equal(2, failures.Count);
                // Every record returns Clean, though one was sent as New and one as Dirty.
                Assert.All(failures, f => Assert.Equal(RecordState.Clean, f.RecordState));
                Assert.Equal("Replace the door leaf", failures.Single(f => f.Guid == FailureTests.SeedFailure).Recommendation);
                var back = failures.Single(f => f.Guid == newFailure.Guid);
                // The service gave the new failure an id above 1, and its preset task came back
                // with a CorrectiveId.
                Assert.True(back.FailureId > 1);
                Assert.Equal(newFailure.Description, back.Description);
                var task = Mvx.Resolve<IFailureService>().GetCorrectivesForFailure(newFailure.Guid).Single();
                Assert.Equal("Repair door", task.Name);
                Assert.NotNull(task.CorrectiveId);
            }
        }

        [Fact]
        public void ASyncKeepsAPhotoWhoseFileIsGoneForALaterSync()
        {
            using (var app = AppSession.Start())
            {
                PhotoTests.OpenSurveyGallery(app);
                var lost = TakeGalleryPhoto(app);
                // The photo's record stays, but its file is deleted, so no sync can upload it.
                File.Delete(lost.FilePath);
                var documents = Mvx.Resolve<IDocumentService>();

                // Each kind of sync sends a photo taken since, and leaves the lost one new.
                foreach (var sync in new[] { Resource.Id.action_sync_images, Resource.Id.action_sync })
                {
                    // Each pass starts from the survey menu: the helper above and the back press
                    // at the end of the loop both leave the app there.
                    app.Tap("ViewGalleryCommand");
                    app.Screen<SurveyGalleryView>();
                    ActivityHost.SelectMenuItem(Resource.Id.surveygalleryview_menu_take_photo);
                    PhotoTests.TakePicture(app, 800, 600);
                    app.Screen<SurveyGalleryView>();
                    ActivityHost.PressBack();
                    OpenCheckIn(app);
                    ActivityHost.SelectMenuItem(sync);
                    // One New document left means the photo just taken was sent and only the lost
                    // one remains; the wait polls because the sync runs in the background.
                    Assert.True(app.Host.WaitFor(() => documents.GetAll().Count(d => d.RecordState == RecordState.New) == 1), "The new photo was not sent");
                    Assert.Equal(RecordState.New, documents.GetOneByGuid(lost.Guid).RecordState);
                    Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The sync did not end");
                    // The sync ends with an alert that must be dismissed before going back to the
                    // survey menu for the next pass.
                    app.Alert().PressPositive();
                    ActivityHost.PressBack();
                }
            }
        }

        [Fact]
        public void AFailedCheckInIsShownAndLosesNothing()
        {
            using (var app = AppSession.Start())
            {
                PhotoTests.OpenSurveyGallery(app);
                var photo = TakeGalleryPhoto(app);
                var view = OpenCheckIn(app);
                // The service is stopped after the check-in screen opens, so the upload itself
                // fails.
                app.StopService();
                ActivityHost.SelectMenuItem(Resource.Id.action_checkin);

                var alert = app.Alert();
                Assert.Equal(view.Resources.GetString(Resource.String.survey_failed_upload), alert.Title);
                Assert.Contains("refused", alert.Message);
                // The failure closes the progress dialog and leaves the same SurveyCheckinView
                // instance on top, so the user can retry from it.
                Assert.DoesNotContain(ActivityHost.Dialogs, d => d is ProgressDialog);
                Assert.Same(view, app.Screen<SurveyCheckinView>());
                // The survey stays checked out with its change pending, and another check-in may start.
                Assert.Equal(1, Mvx.Resolve<ISurveyRepository>().GetAll().Single().Id);
                Assert.Equal(RecordState.New, Mvx.Resolve<IDocumentService>().GetOneByGuid(photo.Guid).RecordState);
                Assert.True(app.Host.WaitFor(() => CheckInLock.ServiceIsRunning == SyncType.NoSync), "The check-in lock was not released");
            }
        }
    }
}
