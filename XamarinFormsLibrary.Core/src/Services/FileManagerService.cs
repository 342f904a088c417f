/*
 * Saves streams to files under the app data directory and warms the image cache through
 * FFImageLoading. The Stream overload copies its input into a MemoryStream and hands it to the
 * MemoryStream overload, which writes on a background task and returns the full path. The image
 * methods swallow failures and log them when ShowLogMessage is set. The async void variants are
 * fire-and-forget wrappers that callers cannot await, while the Task versions report success as a
 * bool.
 */
using System;
using FFImageLoading;
using System.IO;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using XamarinFormsLibrary.Extensions;
using Rg.Plugins.Popup.Extensions;

namespace XamarinFormsLibrary.Services
{
	public class FileManagerService
	{
		public Task<string> SaveFileAsync(string fileName, MemoryStream inputStream)
        {
             // MemoryStream.WriteTo writes the whole buffer whatever the stream's Position, and
             // File.Create replaces an existing file of the same name.
             return Task.Factory.StartNew(() =>
                {
                    string path = GetFilePathFromRoot(fileName);

                    using (var fileStream = File.Create(path))
                    {
                        inputStream.WriteTo(fileStream);
                    }

                    return path;
                });
        }

		public async Task<string> SaveFileAsync(string fileName, Stream inputStream)
		{
			// Copying starts at inputStream's current position. The copy's own position ends at
			// its end, which WriteTo ignores, and the copy is disposed only after the awaited save
			// completes.
			using (MemoryStream memory = ReadFully(inputStream))
			{
				return await SaveFileAsync(fileName, memory);
			}
		}

		public string GetFilePathFromRoot(string fileName)
		{
			// Directories named inside fileName are not created here; File.Create fails when they
			// do not exist.
			return Path.Combine(FileSystem.AppDataDirectory, fileName);
		}

		private static MemoryStream ReadFully(Stream input)
		{
			MemoryStream output = new MemoryStream();
			input.CopyTo(output);
			return output;
		}

        public async void PreloadImageResource(string name, bool ShowLogMessage = true)
        {
		    if (!name.IsNullOrEmpty())
		    {

		      try
		      {
                  // Loads a resource compiled into the app; all errors are caught here, so this
                  // async void method does not throw to its caller.
                  await ImageService.Instance.LoadCompiledResource(name).PreloadAsync();
		      }
		      catch (Exception exception)
		      {
		        if (ShowLogMessage)
		        {
		          LogService.WriteLine(exception);
		        }
		      }
		    }
		  }

		public async void PreloadImageUrl(string name, bool ShowLogMessage = true)
		{
            await PreloadImageUrlAsync(name, ShowLogMessage);

		}

        public async Task<bool> PreloadImageUrlAsync(string name, bool ShowLogMessage = true)
        {
            if (!name.IsNullOrEmpty())
            {

                try
                {
                    // True only when the preload completes; an empty name or any exception gives
                    // false.
                    await ImageService.Instance.LoadUrl(name).PreloadAsync();
                    return true;
                }
                catch (Exception exception)
                {
                    if (ShowLogMessage)
                    {
                        LogService.WriteLine(exception);
                    }
                }
            }
            return false;
        }

        public async Task<bool> DownloadAssyncImageUrl(string name, bool ShowLogMessage = true)
        {
          bool result = false;

          using (var tokenSource2 = new System.Threading.CancellationTokenSource()) 
          {
            try
            {
              Tasks.RunDelay(11000, 
                new Action(()=> 
                  {
                    tokenSource2?.Cancel();
                    throw new Exception("timeout.");
                  }));
              
              // The token is cancelled after 11000 ms, one second beyond the 10-second download
              // timeout; any exception, including cancellation, leaves the result false.
              tokenSource2.CancelAfter(11000);
              await Task.Run(() => ImageService.Instance.LoadUrl(name, TimeSpan.FromSeconds(10))
                                                        .DownloadOnlyAsync()
                            , tokenSource2.Token);

              result = true;
            }
            catch (Exception exception)
            {
              if (ShowLogMessage)
              {
                LogService.WriteLine(exception);
              }
            }
          }

          return result;
        }

        public async void PreloadImagesUrl(IEnumerable<string> list, bool ShowLogMessage = true)
        {
            await PreloadImagesUrlAsync(list, ShowLogMessage);
        }

        public async Task<bool> PreloadImagesUrlAsync(IEnumerable<string> list, bool ShowLogMessage = true)
        {
        	bool result = true;
			if (list.HasElements())
			{
                foreach (string name in list)
                {
                    // The preload is evaluated before the && check, so every URL is tried even
                    // after a failure. E.g. with three URLs where the second fails, the third is
                    // still preloaded and the result is false; an empty list gives true.
                    result = await PreloadImageUrlAsync(name, ShowLogMessage) && result;
                }
            }
            return result;
        }
	}
}
