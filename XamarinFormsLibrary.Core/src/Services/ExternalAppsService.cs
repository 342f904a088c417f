/*
 * Groups helpers that hand work to other apps: maps, phone dialer, browser, share sheet and mail.
 * The five helpers arrive through the constructor and are exposed unchanged, and the abstract ones
 * leave platform-specific work to subclasses. Most methods report success as a Task<bool> computed
 * synchronously. True means a URI was passed to Device.OpenUri or an Essentials call returned
 * without throwing, not that the other app acted on it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using XamarinFormsLibrary.Common;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Globalization;

namespace XamarinFormsLibrary.Services
{
	public class ExternalAppsService
	{
		public ExternalAppsService(ExternalAppMaps maps, ExternalAppPhone phone, ExternalAppWeb web, ExternalAppShare appShare, ExternalAppMail mail)
		{
			this.Maps = maps;
			this.Phone = phone;
			this.Web = web;
			this.Share = appShare;
			this.Mail = mail;
		}

		public ExternalAppPhone Phone { get; }

		public ExternalAppMaps Maps { get; }

		public ExternalAppWeb Web { get; }

		public ExternalAppShare Share { get; }

		public ExternalAppMail Mail { get; }

		public abstract class ExternalAppMaps
		{
			abstract public Task<bool> NavigateTo(string name, double latitude, double longitude);
			abstract public Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode);

			public Task<bool> NavigateToGoogleMaps(string name, double latitude, double longitude)
			{
				// Returns true unconditionally; a failure inside OpenUri surfaces as an exception
				// instead.
				Device.OpenUri(new Uri(GetUrlGoogle(name, latitude, longitude)));
				return Task.FromResult(true);
			}

			protected string GetUrlGoogle(string name, double latitude, double longitude)
			{
				string url = string.Empty;
				if (string.IsNullOrWhiteSpace(name))
				{
					// Coordinates are written with the invariant culture, so the decimal separator
					// is always a dot; e.g. 55.75, 37.62 with the name Home give daddr=55.75,37.62
					// (Home).
					url = "http://maps.google.com/maps?&daddr=" + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					url = "http://maps.google.com/maps?&daddr=" + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture) + " (" +
						  name + ")";
				}
				return url;
			}
		}

		public class ExternalAppPhone
		{
			public Task<bool> Call(string phone)
			{
				Device.OpenUri(new Uri("tel:" + phone));
				return Task.FromResult(true);
			}
		}

		public abstract class ExternalAppWeb
		{
			abstract public Task<bool> CanOpen(string url);

			public async Task<bool> OpenInChrome(string url)
			{
				string chromeUrl = "";
				// "http:" becomes "googlechrome:" and "https:" becomes "googlechromes:", with the
				// rest of the URL kept. Any other scheme leaves chromeUrl empty, so Open returns
				// false.
				if (url.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase))
				{
					chromeUrl = "googlechrome:" + url.Substring("http:".Length);
				}
				else if (url.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase))
				{
					chromeUrl = "googlechromes:" + url.Substring("https:".Length);
				}

				return await this.Open(chromeUrl);
			}

			public Task<bool> Open(string url)
			{
				bool isOpen = false;
				Uri uri;
				// Text that is not an absolute URI gives false, and so does an exception from
				// OpenUri, which is logged.
				if (Uri.TryCreate(url, UriKind.Absolute, out uri))
				{
					try
					{
						Device.OpenUri(uri);
						isOpen = true;
					}
					catch (Exception e)
					{
						LogService.WriteLine(string.Format("not open url:{0} for exception: {1}", url, e));
					}
				}
				return Task.FromResult(isOpen);
			}
		}
		
		public abstract class ExternalAppShare
		{
			abstract public Task<bool> Text(string message, string title);

			abstract public Task<bool> Text(string message, string url, string title);

			abstract public Task<string> SetClipboardText(string message);

			abstract public Task<string> GetClipboardText();

			abstract public Task<bool> Image(ImageSource imageSource, string imageName = null);

			abstract public Task<bool> Image(byte[] imageData, string imageName = null);

			public async Task<bool> File(string uri, string contentType)
			{
				bool result = true;

				try
				{
					// The experimental flag is enabled before every request; any exception is
					// logged and reported as false.
					ExperimentalFeatures.Enable("ShareFileRequest_Experimental");
                    await Xamarin.Essentials.Share.RequestAsync(new ShareFileRequest(new ShareFile(uri, contentType)));
				}
				catch (Exception e)
				{
					LogService.WriteLine(e);
					result = false;
				}

				return result;
			}
		}

		public class ExternalAppMail
		{
			public Task<bool> SendFile(string subject, string body, List<string> toList, List<string> ccList, List<string> bccList, string uri, string contentType)
			{
				// A single attachment is wrapped into a one-item list so that both paths share
				// SendFiles.
				var file = new List<(string FilePath, string ContentType)>
				{
					(uri, contentType)
				};
				return SendFiles(subject, body, toList, ccList, bccList, file);
			}

			public async Task<bool> SendFiles(string subject, string body, List<string> toList, List<string> ccList, List<string> bccList, List<(string FilePath, string ContentType)> fileList)
			{
				bool result = true;
				try
				{
					ExperimentalFeatures.Enable("EmailAttachments_Experimental", "ShareFileRequest_Experimental");
					var message = new EmailMessage
					{
						Subject = subject,
						Body = body,
						Cc = ccList,
						Bcc = bccList,
						To = toList
					};
					// A null fileList throws here inside the try and is reported as false.
					fileList.ForEach(val => message.Attachments.Add(new EmailAttachment(val.FilePath, val.ContentType)));
					await Email.ComposeAsync(message);
				}
				catch (Exception e)
				{
					LogService.WriteLine(e);
					result = false;
				}
				return result;
			}

			public Task<bool> Send(string mail, string subject, string body)
			{
				// Subject and body are escaped, with null treated as empty; the address is
				// inserted as given.
				return OpenExternalUri("mailto:" + mail + "?subject=" + Uri.EscapeDataString(subject ?? "") + "&body=" + Uri.EscapeDataString(body ?? ""));
			}

			private Task<bool> OpenExternalUri(string str)
			{
				Uri uri;
				bool isSend = false;
				// Only a malformed URI gives false; an exception from OpenUri is not caught here.
				if (Uri.TryCreate(str, UriKind.Absolute, out uri))
				{
					Device.OpenUri(uri);
					isSend = true;
				}
				return Task.FromResult(isSend);
			}
		}
	}
}
