/*
 * Shares content with other apps on Android and works the clipboard through ClipboardManager.
 * Plain text and links go out through an ACTION_SEND chooser. Images are written as PNG into the
 * public Downloads folder and shared through a file provider content uri. Image input arrives as
 * an ImageSource or as raw bytes, and both are decoded to a Bitmap and passed to ShareImage, which
 * first obtains storage permission. Failures inside the share steps are logged and reported as
 * false rather than thrown.
 */
using Android.App;
using Android.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinFormsLibrary.Extensions;
using XamarinFormsLibrary.Services;
using static XamarinFormsLibrary.Services.ExternalAppsService;

namespace XamarinFormsLibrary.Droid.Services
{
    public class ServiceForExternalAppShare : ExternalAppShare
    {
        private readonly Android.Content.Context _context;
        private readonly DeviceService _device;
        private readonly PermissionsService _permissions;

        public ServiceForExternalAppShare(Android.Content.Context context, DeviceService device, PermissionsService permissions)
        {
            this._context = context;
            this._device = device;
            this._permissions = permissions;
        }

        public override async Task<bool> Text(string message, string title) => await this.Text(message, null, title);

        /// <summary>
        /// The returned task is already complete and carries the message that was set.
        /// </summary>
        public override async Task<string> SetClipboardText(string message)
        {
            var clipboard = (ClipboardManager)this._context.GetSystemService(Android.Content.Context.ClipboardService);
            clipboard.Text = message;
            return await Task.FromResult(message);
        }

        public override async Task<string> GetClipboardText()
        {
            var clipboard = (ClipboardManager)this._context.GetSystemService(Android.Content.Context.ClipboardService);
            return await Task.FromResult(clipboard.Text);
        }

        /// <summary>
        /// Null arguments become empty strings. Message and url are each added only when non-empty
        /// and joined with a newline into EXTRA_TEXT, so ("Hi", "u") sends "Hi", a newline, then
        /// "u". The subject is set only for a non-empty title, but the chooser always gets the
        /// title, even an empty one.
        /// </summary>
        public override Task<bool> Text(string message, string url, string title)
        {
            message = message ?? "";
            title = title ?? "";
            url = url ?? "";

            try
            {
                var items = new List<string>();
                if (!message.IsNullOrEmpty())
                    items.Add(message);
                if (!url.IsNullOrEmpty())
                    items.Add(url);

                var intent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
                intent.SetType("text/plain");
                intent.PutExtra(Android.Content.Intent.ExtraText, string.Join(Environment.NewLine, items));

                if (!title.IsNullOrEmpty())
                    intent.PutExtra(Android.Content.Intent.ExtraSubject, title);

                var chooserIntent = Android.Content.Intent.CreateChooser(intent, title);
                // NewTask is required because the chooser is started from the application context
                // rather than an activity.
                chooserIntent.SetFlags(Android.Content.ActivityFlags.ClearTop);
                chooserIntent.AddFlags(Android.Content.ActivityFlags.NewTask);

                Android.App.Application.Context.StartActivity(chooserIntent);

                // True only means the chooser was launched, not that the user shared anything.
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                LogService.WriteLine("Unable to share: " + ex.Message);

                return Task.FromResult(false);
            }
        }

        public override async Task<bool> Image(ImageSource imageSource, string imageName = null)
        {
            var bitmap = await imageSource.LoadBitmapAsync(this._context);

            return await this.ShareImage(bitmap, imageName);
        }

        public override async Task<bool> Image(byte[] imageData, string imageName = null)
        {
            // DecodeByteArray yields null for bytes it cannot decode, which makes ShareImage
            // return false.
            var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            return await ShareImage(bitmap, imageName);
        }

        private async Task<bool> ShareImage(Android.Graphics.Bitmap bitmap, string imageName = null)
        {
            var result = false;
            var status = await this._permissions.GetOrRequestPermission(Permission.Storage);
            // A null or empty name becomes image.png, and a name already ending in .png, in any
            // letter case, is kept. Any other name gets .png appended, so "photo" becomes
            // "photo.png".
            imageName = imageName.IsNullOrEmpty() ? "image.png" : imageName.EndsWith(".png", StringComparison.InvariantCultureIgnoreCase) ? imageName : imageName + ".png";

            // Without a bitmap or granted storage permission, nothing is written and false is
            // returned.
            if (bitmap != null && status == PermissionStatus.Granted)
            {
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionSend);
                var path = Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + imageName;

                // Resolves Downloads/name in public external storage; FileMode.Create then
                // overwrites an earlier image with the same name.
                var file = Android.OS.Environment.GetExternalStoragePublicDirectory(path);

                try {
                    // The quality value 100 has no effect for PNG, which is lossless.
                    using (var os = new FileStream(file.AbsolutePath, FileMode.Create))
                        bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, os);
                }
                catch (Exception ex)
                {
                    LogService.WriteLine($"Error share image: {ex}");
                    return false;
                }

                intent.SetType("image/png");
                // A content uri from Xamarin.Essentials' file provider, whose paths hold external
                // storage; Android refuses a file uri handed to another app.
                intent.PutExtra(Android.Content.Intent.ExtraStream, AndroidX.Core.Content.FileProvider.GetUriForFile(this._context, this._context.PackageName + ".fileProvider", file));
                // Lets the receiving app read the content uri.
                intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

                var chooserIntent = Android.Content.Intent.CreateChooser(intent, "Share via");
                // Started from the application context, which is not an activity.
                chooserIntent.SetFlags(Android.Content.ActivityFlags.NewTask);

                try {
                    Android.App.Application.Context.StartActivity(chooserIntent);

                    result = true;
                } 
                catch (Exception ex) 
                {
                    LogService.WriteLine($"Error share image: {ex}");
                }
            }

            return result;
        }
    }
}
