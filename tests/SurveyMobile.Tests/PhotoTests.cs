/*
 * Tests photos and documents in the survey and assessment galleries. It acts as the camera and the
 * file picker by writing real JPEGs with ImageSharp, then checks the resized size of each stored
 * file, its path, its RecordState and its assignment record. It also downloads a seeded document
 * by guid, both with the service running and with it stopped. OpenSurveyGallery and TakePicture
 * are internal, so other test classes can reach the gallery and take photos the same way.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Provider;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.Droid.Views;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views;
using Xunit;
using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;
using Uri = Android.Net.Uri;

namespace SurveyMobile.Tests
{
    /// <summary>
    /// Photos from the camera and attached files, resized into the survey folder, stored as
    /// documents and assigned to the survey or an assessment; documents downloaded by guid.
    /// </summary>
    public class PhotoTests
    {
        /// <summary>
        /// Guid of a seeded survey document that has no local file until it is downloaded.
        /// </summary>
        private static readonly Guid CoverPhoto = new Guid("40000000-0000-4000-8000-000000000001");

        /// <summary>Logs in, checks out survey 1, opens it and its gallery.</summary>
        internal static SurveyGalleryView OpenSurveyGallery(AppSession app)
        {
            app.LogIn();
            app.CheckOut(1);
            var surveys = (SurveysViewModel)app.Screen<SurveysView>().ViewModel;
            // The survey row is found by id, not by position, so the order of the survey list does
            // not matter.
            app.TapRow("Surveys", surveys.Surveys.FindIndex(s => s.Id == 1));
            app.Screen<SurveyMenuView>();
            app.Tap("ViewGalleryCommand");
            return app.Screen<SurveyGalleryView>();
        }

        /// <summary>Answers the photo-name dialog, then acts as the camera: writes a real JPEG to the file the intent names.</summary>
        internal static void TakePicture(AppSession app, int width, int height)
        {
            app.Screen<PhotoHandlerActivity>();
            // Accepts the photo name dialog, which must come before the camera activity is
            // started.
            app.Alert().PressPositive();
            var camera = app.Screen<ExternalActivity>();
            Assert.Equal("android.media.action.IMAGE_CAPTURE", camera.Action);
            // The camera writes to the file named by the intent's ExtraOutput Uri. Its folder may
            // not exist yet, so it is created first.
            var path = Uri.ToFilePath((Uri)camera.Intent.GetParcelableExtra(MediaStore.ExtraOutput));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var image = new Image<Rgba32>(width, height))
            {
                image.SaveAsJpeg(path);
            }
            // Answering Ok hands control back to the app, which then reads and resizes the written
            // file.
            camera.Answer(Result.Ok);
        }

        private static void AssertPicture(string path, int width, int height)
        {
            // Identify reads only the image's size and metadata, so the stored file's dimensions
            // are checked without decoding the whole picture.
            var info = Image.Identify(path);
            Assert.Equal((width, height), (info.Width, info.Height));
        }

        [Fact]
        public void CameraPhotoIsResizedStoredAndShownInTheSurveyGallery()
        {
            using (var app = AppSession.Start())
            {
                var gallery = OpenSurveyGallery(app).SurveyGalleryViewModel;
                // The name the next photo will get, shown before any photo is taken.
                Assert.Equal("NW001-01_S2", gallery.PhotoName);

                // A cancelled camera adds nothing.
                ActivityHost.SelectMenuItem(Resource.Id.surveygalleryview_menu_take_photo);
                app.Screen<PhotoHandlerActivity>();
                app.Alert().PressPositive();
                // A cancelled camera leaves the gallery with just its one seeded document.
                app.Screen<ExternalActivity>().Answer(Result.Canceled);
                app.Screen<SurveyGalleryView>();
                Assert.Single(app.Rows("Documents"));

                ActivityHost.SelectMenuItem(Resource.Id.surveygalleryview_menu_take_photo);
                // A 1600x1200 photo is expected to be stored at 800x600, under the survey's folder
                // as NW001-01_S2.jpg.
                TakePicture(app, 1600, 1200);
                app.Screen<SurveyGalleryView>();
                Assert.Equal("Photo added to the gallery.", ActivityHost.LastToast);
                var photo = gallery.Documents.Single(d => d.Name == "NW001-01_S2");
                Assert.Equal(RecordState.New, photo.RecordState);
                Assert.Equal(Path.Combine(Utils.ApplicationStoragePath, "NW001-01_1", "NW001-01_S2.jpg"), photo.FilePath);
                AssertPicture(photo.FilePath, 800, 600);
                // The photo is linked to survey 1 by an assignment record, which is also New.
                var assign = Mvx.Resolve<ISurveyGalleryDocumentAssignService>().GetAllBySurveyId(1).Single(a => a.DocumentGuid == photo.Guid);
                Assert.Equal(RecordState.New, assign.RecordState);
            }
        }

        [Fact]
        public void QuestionGalleryTakesACameraPhotoAndAnAttachedFile()
        {
            using (var app = AppSession.Start())
            {
                var question = FailureTests.OpenFireDoorQuestion(app);
                var panel = SurveyScreens.QuestionView((QuestionsView)app.Current, question);
                // The question shows an empty photo count before any photo, and "1" after the
                // first.
                Assert.Equal(string.Empty, app.Shown("PhotoCount", panel));
                app.Tap("GoToPhotos", panel);
                var view = app.Screen<AssessmentGalleryView>();
                var gallery = view.AssessmentGalleryViewModel;
                Assert.Equal("Are fire doors in good order?", app.Shown("Details"));

                view.FindViewById<Android.Widget.Button>(Resource.Id.gallery_cameraButton).PerformClick();
                // The portrait photo of 900x1200 is expected to be stored at 600x800.
                TakePicture(app, 900, 1200);
                app.Screen<AssessmentGalleryView>();
                Assert.Equal("1", app.Shown("PhotoCount", panel));

                view.FindViewById<Android.Widget.Button>(Resource.Id.gallery_selectButton).PerformClick();
                app.Screen<GetFileHandlerActivity>();
                app.Alert().PressPositive();
                var picker = app.Screen<ExternalActivity>();
                Assert.Equal(Intent.ActionGetContent, picker.Action);
                // The picked file is written under the session's device root, where the picker's
                // file Uri points.
                var picked = Path.Combine(app.DeviceRoot, "sdcard", "Download", "plan.jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(picked));
                using (var image = new Image<Rgba32>(2000, 1000))
                {
                    image.SaveAsJpeg(picked);
                }
                // The picker answers with the file's Uri as the intent data, which is how the app
                // finds the chosen file.
                picker.Answer(Result.Ok, new Intent().SetData(Uri.FromFile(new Java.IO.File(picked))));
                app.Screen<AssessmentGalleryView>();

                // Photos are named in the order they were added: the camera photo is Q1, and the
                // 2000x1000 file, stored at 800x600, is Q2.
                Assert.Equal(new[] { "NW001-01_Q1", "NW001-01_Q2" }, app.Rows("Documents").Select(r => r.Split(" | ")[0]));
                AssertPicture(gallery.Documents[0].FilePath, 600, 800);
                AssertPicture(gallery.Documents[1].FilePath, 800, 600);
                Assert.Equal("2", app.Shown("PhotoCount", panel));
                var assigns = Mvx.Resolve<IAssessmentDocumentAssignService>().GetByAssessmentGuid(FailureTests.FireDoors);
                // The guids are sorted on both sides, so the assignments must match the gallery's
                // documents exactly, in any order.
                Assert.Equal(gallery.Documents.Select(d => d.Guid).OrderBy(g => g), assigns.Select(a => a.DocumentGuid).OrderBy(g => g));
                Assert.All(gallery.Documents, d => Assert.Equal(RecordState.New, d.RecordState));
            }
        }

        [Fact]
        public void DocumentIsDownloadedFromTheServiceByGuid()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenSurveyGallery(app);
                var gallery = view.SurveyGalleryViewModel;
                Assert.Null(gallery.Documents.Single(d => d.Guid == CoverPhoto).FilePath);

                ActivityHost.OpenContextMenu(view.FindViewById<MvxGridView>(Resource.Id.photo_grid), 0);
                ActivityHost.SelectContextMenuItem(Resource.Id.surveygalleryview_menu_download);
                // Waits, because the download's file path is set only after the test's call
                // returns.
                Assert.True(app.Host.WaitFor(() => gallery.Documents.Single(d => d.Guid == CoverPhoto).FilePath != null));

                var cover = Mvx.Resolve<IDocumentService>().GetOneByGuid(CoverPhoto);
                // The file is saved as a PNG named with the _C suffix in the survey's folder, and
                // the test expects it to be 1x1.
                Assert.Equal(Path.Combine(Utils.ApplicationStoragePath, "NW001-01_1", "NW001-01_C.png"), cover.FilePath);
                AssertPicture(cover.FilePath, 1, 1);
                // A downloaded file is not a change to send back.
                Assert.Equal(RecordState.Clean, cover.RecordState);
                // No dialog, such as a progress dialog, is left showing once the download ends.
                Assert.DoesNotContain(ActivityHost.Dialogs, d => d.IsShowing);
            }
        }

        [Fact]
        public void AFailedDownloadIsShown()
        {
            using (var app = AppSession.Start())
            {
                var view = OpenSurveyGallery(app);
                // The service is stopped before the download, so the request fails: the test
                // expects a "Download Error!" alert saying it was refused, and the document still
                // has no file path.
                app.StopService();
                ActivityHost.OpenContextMenu(view.FindViewById<MvxGridView>(Resource.Id.photo_grid), 0);
                ActivityHost.SelectContextMenuItem(Resource.Id.surveygalleryview_menu_download);

                var alert = app.Alert();
                Assert.Equal("Download Error!", alert.Title);
                Assert.Contains("refused", alert.Message);
                Assert.Null(Mvx.Resolve<IDocumentService>().GetOneByGuid(CoverPhoto).FilePath);
            }
        }
    }
}
