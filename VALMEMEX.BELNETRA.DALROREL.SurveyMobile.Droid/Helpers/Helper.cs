/*
 * Gives Android-side utilities: a per-app folder under external storage, a password-to-key
 * derivation salted by a row guid, and wiring that turns a button into a pop-up single-choice
 * list. The list helper returns the click delegate it attached, so a caller can later pass it back
 * to swap in a new list without stacking handlers.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;
using Android.Widget;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Helpers
{
    public static class Helper
    {        
        public static string ApplicationStoragePath
        {
            get
            {
                // The app name has its dots removed, so an app name "Survey.Mobile" gives
                // "<external storage>/Application/SurveyMobile/", always ending in a slash.
                return Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Application/" + Core.App.AppName.Replace(".", string.Empty) + "/");
            }
        }

        public static byte[] EncryptUsersPasswordForUser(string password, Guid rowguid)
        {
            // PBKDF2 with the guid's 16 bytes as salt, so the same password and guid always yield
            // the same 16 bytes, and the same password under another guid yields different ones.
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, rowguid.ToByteArray());
            return rfc.GetBytes(16);
        }

        /// <summary>
        /// The set up button list select.
        /// </summary>
        /// <param name="button">
        /// The button.
        /// </param>
        /// <param name="dialogTitle">
        /// The dialog Title.
        /// </param>
        /// <param name="names">
        /// The names.
        /// </param>
        /// <param name="handler">
        /// The handler.
        /// </param>
        public static EventHandler SetUpButtonListSelect(Android.App.Activity activity, Android.Widget.Button button, string dialogTitle, string[] names, EventHandler<DialogClickEventArgs> handler)
        {
            // Attaches a new list without detaching any earlier handler on the button.
            return SetUpButtonListSelect(activity, button, dialogTitle, names, handler, null);
        }


        public static EventHandler SetUpButtonListSelect(Android.App.Activity activity, Android.Widget.Button button, string dialogTitle, string[] names, EventHandler<DialogClickEventArgs> handler, EventHandler oldClickHandler)
        {
            // The adapter is built once here, so the choices are fixed when wiring happens;
            // changing the list needs another call.
            ArrayAdapter adapter = new ArrayAdapter(
                activity, Android.Resource.Layout.SelectDialogItem, names);

              // Each click builds and shows a new cancelable dialog; the handler receives e.Which
              // as the zero-based index into names.
              EventHandler clickEvent = (sender, e) =>
                new Android.App.AlertDialog.Builder(activity)
                    .SetTitle(dialogTitle)
                    .SetAdapter(adapter, handler)
                    .SetCancelable(true)
                    .Show();

            //reset the click handler to point to a new instance
            if (oldClickHandler != null)
            {
                // Without this removal, both the old and new delegates would fire and each click
                // would open two dialogs.
                button.Click -= oldClickHandler;
            }

            button.Click += clickEvent;
            // Callers keep this delegate to pass as oldClickHandler on the next call for the same
            // button.
            return clickEvent;
        }
    }
}
